/*
 * Data holder for one news item built from the license-server reply, with no logic of its own.
 */
using System;

namespace QlmLicenseLib
{
    public class QlmNewsArticle
    {
        public string ArticleDate { get; set; }

        public string ArticleTitle { get; set; }

        public string ArticleText { get; set; }

        public string ArticleUrl { get; set; }

        public DateTime PublishTime { get; set; }

        public DateTime UpdateTime { get; set; }

        public int Priority { get; set; }
    }

}
