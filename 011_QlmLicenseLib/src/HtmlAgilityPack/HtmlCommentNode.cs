/*
 * Represents an HTML comment whose text can be overridden. Comment and InnerHtml read and write
 * the same _comment field and fall back to the base node's markup while it is null. OuterHtml
 * wraps the text in opening and closing delimiters from StringTable unless it already starts with
 * the opening one and contains the closing one.
 */
namespace HtmlAgilityPack
{
    public class HtmlCommentNode : HtmlNode
    {
        private string _comment;

        internal HtmlCommentNode(HtmlDocument ownerDocument, int index)
            : base(HtmlNodeType.Comment, ownerDocument, index)
        {
        }

        public string Comment
        {
            get
            {
                if (_comment == null)
                {
                    return base.InnerHtml;
                }
                return _comment;
            }
            set
            {
                _comment = value;
            }
        }

        public override string InnerHtml
        {
            get
            {
                if (_comment == null)
                {
                    return base.InnerHtml;
                }
                return _comment;
            }
            set
            {
                _comment = value;
            }
        }

        public override string OuterHtml
        {
            get
            {
                if (_comment == null)
                {
                    return base.OuterHtml;
                }
                // This check avoids double-wrapping text that already carries both delimiters,
                // such as a full comment assigned through Comment.
                if (_comment.StartsWith(StringTable.Lookup(20932)) && _comment.Contains(StringTable.Lookup(20941)))
                {
                    return _comment;
                }
                return StringTable.Lookup(20932) + _comment + StringTable.Lookup(20941);
            }
        }
    }
}
