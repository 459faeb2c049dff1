namespace Weaverbird.Experience
{
    /// <summary>
    /// Style sheets for the pages shown in HtmlVisualizer; Standard defines the classes the help
    /// and inspector pages use (small, medium, mPale, ultrasmall).
    /// </summary>
    public static class HtmlCss
    {
        public const string Standard =
            "body { font-family: Tahoma, Verdana, Arial, sans-serif; font-size: 10pt; margin: 8px; background-color: #ffffff; color: #202020; }\n" +
            "h2, h3 { font-weight: normal; margin: 4px 0px 6px 0px; }\n" +
            "h2 img { vertical-align: middle; margin-right: 6px; }\n" +
            "hr { border: 0px; height: 1px; background-color: #c8c8c8; }\n" +
            "a { color: #3060a0; }\n" +
            ".small { font-size: 8pt; color: #808080; }\n" +
            ".medium { font-size: 10pt; }\n" +
            ".mPale { font-size: 10pt; color: #707070; }\n" +
            ".ultrasmall { font-size: 7pt; color: #909090; }\n";
    }
}
