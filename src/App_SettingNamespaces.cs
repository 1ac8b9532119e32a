// Namespaces imported by the settings row controls (App_SettingWith*_UserControl) and
// App_Setting_ViewModel. Their rows, constants and helpers live in the TalveVio namespace, so
// these namespaces hold no types of their own.
namespace TalveVio.Constant { }
namespace TalveVio.Models { }
namespace TalveVio.Core.Function { }
