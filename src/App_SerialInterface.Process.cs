using System;
using System.Collections.Generic;
using System.Linq;

namespace TalveVio
{
    /// <summary>
    /// Replies of the three-letter text commands named in CommandActions. A reply line is the
    /// command, a space and its fields; each handler stores the fields into the device's values:
    /// the properties whose identification is the command (or the command followed by "_name")
    /// take the fields in their list order, and the raw reply is kept in VersionDictionary.
    /// </summary>
    public partial class App_SerialInterface
    {
        /// <summary>
        /// Hands a received line to the handler of its command, when it starts with one.
        /// </summary>
        private void ProcessRS232Line(string line)
        {
            if (CommandActions == null)
            {
                return;
            }
            foreach (KeyValuePair<string, Action<string>> command in CommandActions)
            {
                if (line.StartsWith(command.Key, StringComparison.Ordinal))
                {
                    command.Value(line.Substring(command.Key.Length));
                    return;
                }
            }
        }

        /// <summary>
        /// The fields of a reply, separated by spaces, commas or semicolons, e.g. "1.2 0,35;7"
        /// gives "1.2", "0", "35", "7".
        /// </summary>
        public static string[] SplitReplyFields(string reply)
        {
            return reply.Trim().Split(new char[] { ' ', ',', ';', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// True when a property identified as "gmt", "# gmt" or "# gmt_level" belongs to the reply
        /// of command "gmt".
        /// </summary>
        public static bool IsReplyProperty(string identification, string command)
        {
            string id = identification.TrimStart('#', ' ');
            return id == command || id.StartsWith(command + "_", StringComparison.Ordinal);
        }

        /// <summary>
        /// Stores the fields of a reply into the properties of its command, in order, and returns
        /// the fields.
        /// </summary>
        private string[] StoreReply(string command, string reply)
        {
            string[] fields = SplitReplyFields(reply);
            VersionDictionary[command] = reply.Trim();
            int k = 0;
            foreach (DeviceProperty property in Properties)
            {
                if (IsReplyProperty(property.GetIdentification(), command))
                {
                    if (k < fields.Length)
                    {
                        property.SetValue(fields[k]);
                    }
                    k++;
                }
            }
            return fields;
        }

        /// <summary>
        /// Serial number; also kept as "serial_number".
        /// </summary>
        private void ProcessGsn(string reply)
        {
            string[] fields = StoreReply("gsn", reply);
            if (fields.Length > 0)
            {
                VersionDictionary["serial_number"] = fields[0];
            }
        }

        private void ProcessGen(string reply) { StoreReply("gen", reply); }
        private void ProcessGch(string reply) { StoreReply("gch", reply); }
        private void ProcessGtl(string reply) { StoreReply("gtl", reply); }
        private void ProcessGhr(string reply) { StoreReply("ghr", reply); }
        private void ProcessGsr(string reply) { StoreReply("gsr", reply); }
        private void ProcessGio(string reply) { StoreReply("gio", reply); }
        private void ProcessGms(string reply) { StoreReply("gms", reply); }
        private void ProcessGmu(string reply) { StoreReply("gmu", reply); }
        private void ProcessMaf(string reply) { StoreReply("maf", reply); }
        private void ProcessGmt(string reply) { StoreReply("gmt", reply); }
        private void ProcessGrs(string reply) { StoreReply("grs", reply); }
        private void ProcessGr3(string reply) { StoreReply("gr3", reply); }
        private void ProcessGbs(string reply) { StoreReply("gbs", reply); }
        private void ProcessGas(string reply) { StoreReply("gas", reply); }
        private void ProcessTwv(string reply) { StoreReply("twv", reply); }
        private void ProcessTwm(string reply) { StoreReply("twm", reply); }
        private void ProcessTlv(string reply) { StoreReply("tlv", reply); }
        private void ProcessTgp(string reply) { StoreReply("tgp", reply); }
        private void ProcessTlp(string reply) { StoreReply("tlp", reply); }

        /// <summary>
        /// Device name; it is the connected device.
        /// </summary>
        private void ProcessGna(string reply)
        {
            StoreReply("gna", reply);
            ConnectedDevice = reply.Trim();
        }

        private void ProcessGtn(string reply) { StoreReply("gtn", reply); }
        private void ProcessGhi(string reply) { StoreReply("ghi", reply); }
        private void ProcessGmo(string reply) { StoreReply("gmo", reply); }
        private void ProcessRma(string reply) { StoreReply("rma", reply); }
        private void ProcessTtp(string reply) { StoreReply("ttp", reply); }
        private void ProcessHds(string reply) { StoreReply("hds", reply); }

        /// <summary>
        /// Software version; it is the firmware version.
        /// </summary>
        private void ProcessGsv(string reply)
        {
            string[] fields = StoreReply("gsv", reply);
            if (fields.Length > 0)
            {
                FWVersion = fields[0];
            }
        }

        private void ProcessGv3(string reply) { StoreReply("gv3", reply); }
        private void ProcessGmp(string reply) { StoreReply("gmp", reply); }
        private void ProcessGtp(string reply) { StoreReply("gtp", reply); }
        private void ProcessGfc(string reply) { StoreReply("gfc", reply); }
        private void ProcessGfa(string reply) { StoreReply("gfa", reply); }

        /// <summary>
        /// All settings in one reply; kept as the settings string and its memory copy.
        /// </summary>
        private void ProcessGse(string reply)
        {
            StoreReply("gse", reply);
            settingsString = reply.Trim();
            SettingsMemory = settingsString;
        }

        /// <summary>
        /// Compact data mode: the first field is 1 when it is on.
        /// </summary>
        private void ProcessCmd(string reply)
        {
            string[] fields = StoreReply("cmd", reply);
            CompactDataEnabled = fields.Length > 0 && fields[0] == "1";
        }
    }
}
