/*
 * The core's application settings: the tokenizer options jcConsole hands to the analyzer. The
 * defaults agree with UserProperties' (double tokens on) and turn the BNR token type on.
 */
using System.Configuration;

namespace renraVia.org.jcCore.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Tokenizer_biGram
        {
            get { return (bool)this["Tokenizer_biGram"]; }
            set { this["Tokenizer_biGram"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool TokenizerTokeType_BNR
        {
            get { return (bool)this["TokenizerTokeType_BNR"]; }
            set { this["TokenizerTokeType_BNR"] = value; }
        }
    }
}
