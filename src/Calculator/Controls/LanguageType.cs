namespace Calculator.Controls
{
    /// <summary>
    /// 语言类型
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// zh-CN 
        /// </summary>
        [Language("简体中文", "zh-CN", null)]
        Chinese = 0,

        /// <summary>
        /// en-US
        /// </summary>
        [Language("English", "en-US", null)]
        English,

        /// <summary>
        /// ja-JP
        /// </summary>
        [Language("日本語", "ja-JP", null)]
        Japanese,

        /// <summary>
        /// ko-KR
        /// </summary>
        [Language("한국어", "ko-KR", null)]
        Korean,

        /// <summary>
        /// ru-RU
        /// </summary>
        [Language("Русский", "ru-RU", null)]
        Russian,

        /// <summary>
        /// fr-FR
        /// </summary>
        [Language("Français", "fr-FR", null)]
        French,

        /// <summary>
        /// de-DE
        /// </summary>
        [Language("Deutsche", "de-DE", null)]
        German,

        /// <summary>
        /// th-TH
        /// </summary>
        [Language("ไทย", "th-TH", null)]
        Thai,

        /// <summary>
        /// vi-VN
        /// </summary>
        [Language("Tiếng Việt", "vi-VN", null)]
        Vietnamese,

        /// <summary>
        /// es-ES
        /// </summary>
        [Language("Español", "es-ES", null)]
        Spanish,

        /// <summary>
        /// pt-PT
        /// </summary>
        [Language("Português", "pt-PT", null)]
        Portuguese,
    }
}
