using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace TalveVio {
    /// <summary>
    /// WPF Localization Provider Class using Neutral Language Resource (.resx) file.
    /// </summary>
    public static class App_LocalizationProvider {

        //List to hold weak references to objects with a "ContentID" property, i.e. ContentControls
        //We keep track of these objects so that we can update their "Content" values
        //when the language changes.
        private static List<WeakReference> _contentObjects = new List<WeakReference>();

        //List to hold objects with a "ToolTipID" property
        private static List<DependencyObject> _toolTipObjects = new List<DependencyObject>();

        //List to hold weak references to objects with a "TitleID" property
        private static List<WeakReference> _titleObjects = new List<WeakReference>();

        //List to hold objects with a "WatermarkID" property
        private static List<DependencyObject> _waterMarkObjects = new List<DependencyObject>();

        /// <summary>
        /// Holds the resource base name captured by SetEnumLangFileName.
        /// </summary>
        private static string EnumLanguageBaseName;
        #region "Attached Properties (Content/ToolTip/Title)"

        /// <summary>
        /// Registers an attached property that sets the content of an object.
        /// </summary>
        public static DependencyProperty ContentIDProperty =
            DependencyProperty.RegisterAttached("ContentID", typeof(string), typeof(App_LocalizationProvider),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange, OnContentIDChanged));

        /// <summary>
        /// Registers an attached property that sets the tool tip of an object.
        /// </summary>
        public static DependencyProperty ToolTipIDProperty =
            DependencyProperty.RegisterAttached("ToolTipID", typeof(string), typeof(App_LocalizationProvider),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange, OnToolTipIDChanged));

        /// <summary>
        /// Registers an attached property that sets the title of an object.
        /// </summary>
        public static DependencyProperty TitleIDProperty =
            DependencyProperty.RegisterAttached("TitleID", typeof(string), typeof(App_LocalizationProvider),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange, OnTitleIDChanged));

        /// <summary>
        /// Registers an attached property that sets the value of Datatrigger.value.
        /// </summary>
        public static DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached("Value", typeof(object), typeof(App_LocalizationProvider),
                new FrameworkPropertyMetadata(null, OnValueChanged));

        #endregion //"Attached Properties (Content/ToolTip/Title)"
        #region "Accessor Methods"

        /// <summary>
        /// Gets the Localization Key of an object.
        /// </summary>
        /// <param name="obj">The ContentControl.</param>
        /// <returns>String. The content to set.</returns>
        public static string GetContentID(DependencyObject obj) { return ((string)obj.GetValue(ContentIDProperty)).Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t"); }

        /// <summary>
        /// Sets the content of an object.
        /// </summary>
        /// <param name="obj">The object to set the property on.</param>
        /// <param name="value">The string localization key.</param>
        public static void SetContentID(DependencyObject obj, string value) { obj.SetValue(ContentIDProperty, value); }

        /// <summary>
        /// Gets the ToolTip Localization Key of an object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>String. The localization key to set.</returns>
        public static string GetToolTipID(DependencyObject obj) { return ((string)obj.GetValue(ToolTipIDProperty)).Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t"); }

        /// <summary>
        /// Sets the ToolTip value of an object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The string value.</param>
        public static void SetToolTipID(DependencyObject obj, string value) { obj.SetValue(ToolTipIDProperty, value); }

        /// <summary>
        /// Gets the Title Localization Key of an object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>String. The localization key to set.</returns>
        public static string GetTitleID(DependencyObject obj) { return (string)obj.GetValue(TitleIDProperty); }

        /// <summary>
        /// Sets the Title value of an object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The string value.</param>
        public static void SetTitleID(DependencyObject obj, string value) { obj.SetValue(TitleIDProperty, value); }

		//*************************************************************
		//set Enum  Resx file
		public static void SetEnumLangFileName(){
		
		        // AppLanguage is read once at call time, so a later language change does not
		        // update the stored base name.
		        ResourceAndCulture rc = new ResourceAndCulture();
				EnumLanguageBaseName = rc.Res.BaseName;
		}
		//*************************************************************
		//get Resx File Name
		public static string GetResxFileName()
		{
				// Every call builds a new ResourceManager from the current AppLanguage, so the
				// result follows language changes.
				ResourceAndCulture rc = new ResourceAndCulture();
				return rc.Res.BaseName;
		}
		//*************************************************************
		//get Culture
		public static CultureInfo GetCulture()
		{
				// Returns the specific culture paired with the current AppLanguage, for example
				// from "de-DE" for German.
				ResourceAndCulture rc = new ResourceAndCulture();
				return rc.Culture;
		}
		//*************************************************************
		//get resx manager
		public static ResourceManager GetResourceManager()
		{
				 // A new manager is created on each call and nothing is cached between calls.
				 ResourceAndCulture rc = new ResourceAndCulture();
			 return rc.Res;
		}
		//*************************************************************
		//get Enum DisplayName Value
		public static string GetEnumDisplayNameValue(Enum enumvalue)
		{
				// The resource key is the enum member name from ToString(). An undefined numeric
				// value yields digits and a flags combination yields a comma list, so neither
				// finds a key unless one is stored under that exact text.
				string enumKey =enumvalue.ToString();
				// The culture and the manager are built in separate calls, each reading
				// AppLanguage at that moment.
				CultureInfo cul =GetCulture();
				// Returns null when the key is absent; unlike GetLocalizedString, there is no
				// fallback to the key.
				return GetResourceManager().GetString(enumKey,cul );
		}
        #endregion //"Accessor Methods"
        #region "Utility Methods"

        /// <summary>
        /// Extracts a value from the resx using the supplied localization key and culture.
        /// </summary>
        /// <param name="key">The string localization key.</param>
        /// <param name="rc">The specific resouce/culture if provided.</param>
        /// <returns>The value, if found.</returns>
        private static string _GetLocalizedString(string key, ResourceAndCulture rc = null) {
            if (rc == null) { rc = new ResourceAndCulture(); }
            // A missing key returns the key itself, so callers never get null. Only CHAR(10) is
            // swapped here; CHAR(9) stays as written.
            return (rc.Res.GetString(key, rc.Culture) ?? key).Replace("CHAR(10)", "\n");
        }

        /// <summary>
        /// Gets the value from the resx file given the string key.
        /// </summary>
        /// <param name="key">The localization key.</param>
        /// <returns>The value.</returns>
        public static string GetLocalizedString(string key) { return _GetLocalizedString(key); }

        /// <summary>
        /// Gets localization keys representing strings currently in another culture language.
        /// </summary>
        /// <param name="value">The strings to retrieve keys from.</param>
        /// <returns>Returns a string of the New Localization Key</returns>
        public static string GetLocalizationKeyFromEnglish(string value)
        {

                 // Searches the English set for the first entry whose value, after CHAR(10) and
                 // CHAR(9) are turned back into newline and tab, equals the shown text. If two
                 // keys share the same text, the one the resource set enumerates first wins.
                 DictionaryEntry entry = new ResourceManager("TalveVio.Properties.en", typeof(App_LocalizationProvider).Assembly)
                                                                                         .GetResourceSet(CultureInfo.CreateSpecificCulture("en"), true, true)
                                                                                         .OfType<DictionaryEntry>()
                                                                                         .FirstOrDefault(e => e.Value.ToString().Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t") == value);
                // Stays empty when no entry matches, so callers must test for an empty string, not
                // null.
                string retval = "";
                 // A default DictionaryEntry has a null Key, which is how "no match" is detected.
                 // In that case the result is an empty string, not null.
                 if (entry.Key != null)
                        retval = entry.Key.ToString();
                 return retval;
         }
 
         /// <summary>
         /// Gets localization keys representing strings currently in another culture language.
         /// </summary>
         /// <param name="value">The strings to retrieve keys from.</param>
         /// <returns>Returns a string of the New Localization Key</returns>
         public static string GetLocalizationKeyFromPreviousLanguage(string value,string culture)
         {
                 // The culture name picks both the resource base name and the culture, so "de-DE"
                 // reads the German set and "es" the Spanish one.
                 string ResxFile = GetResxFile(culture);
                 DictionaryEntry entry = new ResourceManager(ResxFile, typeof(App_LocalizationProvider).Assembly)
                                                                                                                                 .GetResourceSet(CultureInfo.CreateSpecificCulture(culture), true, true)
                                                                                                                                 .OfType<DictionaryEntry>()
                                                                                                                                 .FirstOrDefault(e => e.Value.ToString().Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t") == value);
                 string retval = "";
                 if (entry.Key != null)
                         retval = entry.Key.ToString();
                 return retval;
         }
 
        //读取资源
		private static string GetResxFile(string culture)
		{
			 string resourcefile = "";
			 // The match is exact and case-sensitive. These names must stay in step with the
			 // culture names chosen in ResourceAndCulture. Any other string returns an empty base
			 // name.
			 switch (culture)
			 {
				 case "en":
					 // These base names and culture names must match the pairs in
					 // ResourceAndCulture, or a key looked up in one set will not be found in the
					 // other.
					 resourcefile = "TalveVio.Properties.en";
					 break;
				 case "de-DE":
						 resourcefile = "TalveVio.Properties.de";
					 break;
				 case "es":
						 resourcefile = "TalveVio.Properties.es";
					 break;
			 }
			 return resourcefile;
			
		}
		
         /// <summary>
         /// Gets localization keys representing strings currently in another culture language.
         /// </summary>
         /// <param name="value">The strings to retrieve keys from.</param>
         /// <returns>Returns a string of the New Localization Key</returns>
         public static string GetLocalizationKeyFromCurrentLanguage(string value, ResourceAndCulture rc = null) {
             if (rc == null) { rc = new ResourceAndCulture(); }

                 // Values are compared without the CHAR(10) and CHAR(9) swap, so text that already
                 // holds real newlines or tabs will not match an entry stored with the
                 // placeholders.
                 DictionaryEntry entry = rc.Res.GetResourceSet(rc.Culture, true, true)
                                                                                         .OfType<DictionaryEntry>()
                                                                                         .FirstOrDefault(e => e.Value.ToString() == value);
                 string retval = "";
                 if (entry.Key != null)
                        retval = entry.Key.ToString();
                 return retval;
         }

         /// <summary>
         /// Gets localization value by key from .resx file in the culture "en" (fall back language).
         /// </summary>
         /// <param name="key">The key to retrieve the value for.</param>
         /// <returns>Returns the English value, or the key if not found</returns>
         public static string GetOriginalString(string key) {
                // This always reads English, whatever AppLanguage is, and falls back to the key
                // when it is not found.
                CultureInfo cul = CultureInfo.CreateSpecificCulture("en");
                return new ResourceManager("TalveVio.Properties.en", typeof(App_LocalizationProvider).Assembly).GetString(key, cul) ?? key;
         }

        /// <summary>
        /// Gets localization value by key from keys in a .resx file.
        /// </summary>
        /// <param name="keys">The strings to retrieve value from.</param>
        /// <returns>Returns a string of the valus mapping from key</returns>
         public static Dictionary<string, string> GetLocalizedStrings(List<string> keys) {
             // One ResourceAndCulture serves the whole list, so every value comes from the same
             // language even if AppLanguage changes midway. A repeated key simply overwrites its
             // own entry with the same value.
             Dictionary<string, string> ret = new Dictionary<string,string>();
             ResourceAndCulture rc = new ResourceAndCulture();
             foreach (string key in keys) {
                 ret[key] = _GetLocalizedString(key, rc);
             }
             return ret;
         }

		#endregion "Utility Methods"
		#region "update object"
		
		//*************************************************************
        /// <summary>
        /// Updates ALL registered objects.
        /// </summary>
        public static void UpdateAllObjects() {

            ResourceAndCulture rc = null;
            string idString = string.Empty;
            string localizedString = string.Empty;

            // Each content object gets a fresh ResourceAndCulture, so all of them pick up the
            // current AppLanguage.
            foreach (DependencyObject obj in _contentObjects.Select(w => w.Target).OfType<DependencyObject>().ToList()) {
                DependencyObject ctrl = obj as DependencyObject;
                if (ctrl == null) { throw new InvalidCastException(string.Format("Type '{0}' does not derive from type 'ContentControl'.", obj.GetType().FullName)); }
                try {
                    idString = (string)obj.GetValue(App_LocalizationProvider.ContentIDProperty);
                    rc = new ResourceAndCulture();
                    // A null ContentID makes GetString throw. The catch lets the loop carry on
                    // with the remaining objects.
                    localizedString = rc.Res.GetString(idString, rc.Culture);
                }
                catch (Exception) { }
                if (localizedString != null) {

                    //Swap placeholder 'CHAR(10)' with Environment Newline.
                    //This allows multiline Strings to be stored in the resource file,
                    //which otherwise do not support multiline strings.                  
                    localizedString = localizedString.Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t");

                              // Types are compared exactly, so a subclass of any listed type falls
                              // through to the final branch and gets its Content set.
                              if (ctrl.GetType() == typeof(GroupBox) || ctrl.GetType() == typeof(TreeViewItem))
                            ctrl.SetValue(HeaderedContentControl.HeaderProperty, localizedString);

                        //--------------------------------
                        else if (ctrl.GetType() == typeof(GridViewColumn))
                            ctrl.SetValue(GridViewColumn.HeaderProperty, localizedString);

                        //--------------------------------
                        else if (ctrl.GetType() == typeof(DataGridTextColumn))
                            ctrl.SetValue(DataGridColumn.HeaderProperty, localizedString);

                        //--------------------------------
                        else if (ctrl.GetType() == typeof(DataGridTemplateColumn))
                            ctrl.SetValue(DataGridColumn.HeaderProperty, localizedString);

                        //--------------------------------
                        else if (ctrl.GetType() == typeof(MenuItem))
                            ctrl.SetValue(HeaderedItemsControl.HeaderProperty, localizedString);

                        //--------------------------------
                        else if (ctrl.GetType() == typeof(Window))
                            ctrl.SetValue(Window.TitleProperty, localizedString);

                        //--------------------------------
                        else if (ctrl.GetType() == typeof(TextBlock))
                            ctrl.SetValue(TextBlock.TextProperty, localizedString);

                        else
                            ctrl.SetValue(ContentControl.ContentProperty, localizedString);
                }
            }

            // Tool tips and titles all share one ResourceAndCulture. It is created here only when
            // the content loop ran no lookup.
            if (rc == null) { rc = new ResourceAndCulture(); }

            foreach (DependencyObject obj in _toolTipObjects) {
                DependencyObject ctrl = obj as DependencyObject;
                if (ctrl == null) { throw new InvalidCastException(string.Format("Type '{0}' does not derive from type 'ContentControl'.", obj.GetType().FullName)); }
                try {
                    idString = (string)obj.GetValue(App_LocalizationProvider.ToolTipIDProperty);
                }
                catch (Exception) { }
                // Objects whose ToolTipID is null are skipped and their current tool tip is left
                // unchanged.
                if (idString != null) {
                    localizedString = rc.Res.GetString(idString, rc.Culture);

                    if (localizedString != null) {

                        //Swap placeholder 'CHAR(10)' with Environment Newline.
                        //This allows multiline Strings to be stored in the resource file,
                        //which otherwise do not support multiline strings.                  
                        localizedString = localizedString.Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t");

                        // The tool tip is set as a plain string, which replaces any tool tip
                        // content the control had before.
                        ctrl.SetValue(FrameworkElement.ToolTipProperty, localizedString);
                    }
                }
            }

            foreach (DependencyObject obj in _titleObjects.Select(w => w.Target).OfType<DependencyObject>().ToList()) {
                DependencyObject ctrl = obj as DependencyObject;
                if (ctrl == null) { throw new InvalidCastException(string.Format("Type '{0}' does not derive from type 'ContentControl'.", obj.GetType().FullName)); }
                try {
                    idString = (string)obj.GetValue(App_LocalizationProvider.TitleIDProperty);
                }
                catch (Exception) { }
                if (idString != null) {
                    localizedString = rc.Res.GetString(idString, rc.Culture);

                    if (localizedString != null) {

                        //Swap placeholder 'CHAR(10)' with Environment Newline.
                        //This allows multiline Strings to be stored in the resource file,
                        //which otherwise do not support multiline strings.                  
                        localizedString = localizedString.Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t");

                        // Titles are written through Window.TitleProperty, matching how
                        // OnTitleIDChanged first set them.
                        ctrl.SetValue(Window.TitleProperty, localizedString);
                    }
                }
            }
        }
        #endregion // "update object"
        #region "PropertyChanged Callbacks"

        /// <summary>
        /// Called when [content identifier changed].
        /// </summary>
        /// <param name="obj">The object whose ContentIDProperty property has updated.</param>
        /// <param name="e">Event args which contain the updated values.</param>
        private static void OnContentIDChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {

            ResourceAndCulture rc = null;
            // The value is null when the key is cleared; GetString then throws
            // ArgumentNullException, which the catch below swallows, so the control keeps its old
            // text and is not registered.
            string idString = (string)e.NewValue;

            if (obj == null) { throw new ArgumentNullException("obj"); }

            DependencyObject ctrl = obj as DependencyObject;
            if (ctrl == null) { throw new InvalidCastException(string.Format("Type '{0}' does not derive from type 'ContentControl'.", obj.GetType().FullName)); }

            string localizedString = null;
            try {
                rc = new ResourceAndCulture();
                localizedString = rc.Res.GetString(idString, rc.Culture);

            }
            catch (Exception) { }

            // Only objects whose key resolves are added to the list, so a control with an unknown
            // key is never refreshed by UpdateAllObjects until its ContentID is set again.
            if (localizedString != null) {

                //Swap placeholder 'CHAR(10)' with Environment Newline.
                //This allows multiline Strings to be stored in the resource file,
                //which otherwise do not support multiline strings.              
                localizedString = localizedString.Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t");

                //Check object type and assign value.
                if (ctrl.GetType() == typeof(GroupBox) || ctrl.GetType() == typeof(TreeViewItem))
                    ctrl.SetValue(HeaderedContentControl.HeaderProperty, localizedString);

                //--------------------------------
                else if (ctrl.GetType() == typeof(GridViewColumn))
                    ctrl.SetValue(GridViewColumn.HeaderProperty, localizedString);

                //--------------------------------
                else if (ctrl.GetType() == typeof(DataGridTextColumn))
                    ctrl.SetValue(DataGridColumn.HeaderProperty, localizedString);

                //--------------------------------
                else if (ctrl.GetType() == typeof(DataGridTemplateColumn))
                    ctrl.SetValue(DataGridColumn.HeaderProperty, localizedString);

                //--------------------------------
                else if (ctrl.GetType() == typeof(MenuItem))
                    ctrl.SetValue(HeaderedItemsControl.HeaderProperty, localizedString);

                //--------------------------------
                else if (ctrl.GetType() == typeof(Window))
                    ctrl.SetValue(Window.TitleProperty, localizedString);

                //--------------------------------
                else if (ctrl.GetType() == typeof(TextBlock))
                    ctrl.SetValue(TextBlock.TextProperty, localizedString);

                else
                    ctrl.SetValue(ContentControl.ContentProperty, localizedString);

                //Add to List for future updating when language changes.
                _contentObjects.RemoveAll(w => !w.IsAlive);
                if (!_contentObjects.Any(w => w.Target == obj))
                    _contentObjects.Add(new WeakReference(obj));


            }
        }

        /// <summary>
        /// Called when [tool tip identifier changed].
        /// </summary>
        /// <param name="obj">The object whose properties have updated.</param>
        /// <param name="e">property args with updated values.</param>
        private static void OnToolTipIDChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {

            if (obj == null) { throw new ArgumentNullException("obj"); }

            DependencyObject ctrl = obj as DependencyObject;
            if (ctrl == null) { throw new InvalidCastException(string.Format("Type '{0}' does not derive from type 'DependencyObject'.", obj.GetType().FullName)); }

            string localizedString = null;
            try {
                ResourceAndCulture rc = new ResourceAndCulture();
                localizedString = rc.Res.GetString((string)e.NewValue, rc.Culture);
            }
            catch (Exception) { }
            if (localizedString != null) {

                //Swap placeholder 'CHAR(10)' with Environment Newline.
                //This allows multiline Strings to be stored in the resource file,
                //which otherwise do not support multiline strings.         
                localizedString = localizedString.Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t");

                ctrl.SetValue(FrameworkElement.ToolTipProperty, localizedString);
                // The Contains check keeps an object from being listed twice when its key is set
                // more than once, so UpdateAllObjects touches it only once.
                if (!_toolTipObjects.Contains(obj))
                    _toolTipObjects.Add(obj);
            }
        }

        /// <summary>
        /// Called when [title identifier changed].
        /// </summary>
        /// <param name="obj">The object whose properties have changed.</param>
        /// <param name="e">The changed args with updated data.</param>
        private static void OnTitleIDChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {

            if (obj == null) { throw new ArgumentNullException("obj"); }
            DependencyObject ctrl = obj as DependencyObject;

            string localizedString = null;
            try {
                ResourceAndCulture rc = new ResourceAndCulture();
                localizedString = rc.Res.GetString((string)e.NewValue, rc.Culture);
            }
            catch (Exception) { }

            if (localizedString != null) {

                //Swap placeholder 'CHAR(10)' with Environment Newline.
                //This allows multiline Strings to be stored in the resource file,
                //which otherwise do not support multiline strings.                     
                localizedString = localizedString.Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t");

                ctrl.SetValue(Window.TitleProperty, localizedString);
                // This keeps the title list free of duplicates, as with the other lists.
                _titleObjects.RemoveAll(w => !w.IsAlive);
                if (!_titleObjects.Any(w => w.Target == obj))
                    _titleObjects.Add(new WeakReference(obj));
            }
        }
		
        /// <summary>
        /// Called when [watermark identifier changed].
        /// </summary>
        /// <param name="obj">The object whose properties have changed.</param>
        /// <param name="e">The changed args with updated data.</param>
        private static void OnWatermarkIDChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {

            if (obj == null) { throw new ArgumentNullException("obj"); }

            string localizedString = null;
            try {
                ResourceAndCulture rc = new ResourceAndCulture();
                localizedString = rc.Res.GetString((string)e.NewValue, rc.Culture);
            }
            catch (Exception) { }

            if (localizedString != null) {

                //Swap placeholder 'CHAR(10)' with Environment Newline.
                //This allows multiline Strings to be stored in the resource file,
                //which otherwise do not support multiline strings.                     
                localizedString = localizedString.Replace("CHAR(10)", "\n").Replace("CHAR(9)", "\t");

                // Watermark objects are only recorded here, and no property is assigned on the
                // object.
                if (!_waterMarkObjects.Contains(obj))
                    _waterMarkObjects.Add(obj);
            }
        }

        #endregion //"PropertyChanged Callbacks"
        #region "ValueProperty Datatrigger & method"

        /// <summary>
        /// Gets the value of <see cref="App_LocalizationProvider#ValueProperty"/>
        /// Sets string value of DataTrigger.Value.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        public static object GetValue(DependencyObject d) { return (object)d.GetValue(ValueProperty); }

        /// <summary>
        /// Sets <see cref="App_LocalizationProvider#ValueProperty"/> with the supplied value.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="value">The string value.</param>
        public static void SetValue(DependencyObject d, object value) {

            d.SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Handles <see cref="App_LocalizationProvider#ValueProperty"/> changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="args">The DependencyPropertyChangedEventArgs</param>
        public static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs args) {
            // DataTrigger.Value is a plain CLR property and cannot be bound directly. Setting this
            // attached property on a trigger copies the new value into it. On any other object the
            // value is stored but has no further effect.
            DataTrigger trigger = d as DataTrigger;
            if (trigger != null) {
                trigger.Value = args.NewValue;
            }
        }

        public class ResourceAndCulture {
            public ResourceAndCulture(string baseName = "", string cultureName = "") {
                // If either name is missing, defaults come from App_TranslateSettings.AppLanguage
                // and only the missing one is filled. For example, ("", "es") with AppLanguage
                // "German" gives base "TalveVio.Properties.de" with culture "es".
                if (baseName == string.Empty || cultureName == string.Empty) {
                    string rsrcName = string.Empty;
                    string cltName = string.Empty;

                    // Any value other than "German" or "Spanish", including null, falls back to
                    // English.
                    switch (App_TranslateSettings.AppLanguage) {
                        case "German":
                            rsrcName = "TalveVio.Properties.de";
                            cltName = "de-DE";
                            break;
                        case "Spanish":
                            rsrcName = "TalveVio.Properties.es";
                            cltName = "es";
                            break;
                        default:
                            rsrcName = "TalveVio.Properties.en";
                            cltName = "en";
                            break;
                    }

                    if (baseName == string.Empty) {
                        baseName = rsrcName;
                    }


                    if (cultureName == string.Empty) {
                        cultureName = cltName;
                    }
                }

                // Resources are looked up in this assembly under the chosen base name. Each
                // language has its own base name, and the switch above pairs each one with its
                // culture.
                this.Res = new ResourceManager(baseName, typeof(App_LocalizationProvider).Assembly);
                // CreateSpecificCulture turns a neutral name into a specific culture, so "en" and
                // "es" each resolve to a region-specific culture.
                this.Culture = CultureInfo.CreateSpecificCulture(cultureName);
            }
            public ResourceManager Res { get; private set; }

            public CultureInfo Culture { get; private set; }
        }

        #endregion //"ValueProperty Datatrigger & method"
    }
}
