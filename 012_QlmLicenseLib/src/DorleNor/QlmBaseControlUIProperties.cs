/*
 * Exposes the header appearance of a QlmBaseControl as properties grouped for a property grid. It
 * stores only a back-reference to the control: each getter reads the control's header fields at
 * access time and each setter writes straight to them. All five properties are XmlIgnore, so XML
 * serialization of this type leaves the header appearance out.
 */
namespace DorleNor
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Xml.Serialization;
    using QlmLicenseLib;

    [XmlType(Namespace = "http://qlm.example/schema/2")]
    [XmlRoot("QlmBaseControlUIProperties", Namespace = "http://qlm.example/schema/2", IsNullable = false)]
    public class QlmBaseControlUIProperties
    {
        internal bool showHeader = true;
        internal bool showLogo;
        private QlmBaseControl baseControl;
        internal string headerTitle = StringTable.Resolve(35657);
        internal string headerSubtitle = StringTable.Resolve(35767);
        internal string footerText = string.Empty;
        internal string footerSubtitle = string.Empty;

        /// <summary>
        /// Every property dereferences this reference without a null check, so a null control makes
        /// them throw.
        /// </summary>
        public QlmBaseControlUIProperties(QlmBaseControl baseControl)
        {
            this.baseControl = baseControl;
        }

        [Category("Quick License Manager Web UI")]
        [Description("Text to display on the header of the form.")]
        [XmlIgnore]
        public string QlmLogoText
        {
            // Returns an empty string rather than null when the label doesn't exist.
            get
            {
                if (baseControl.logoLabel != null)
                {
                    return baseControl.logoLabel.Text;
                }
                return string.Empty;
            }
            // Null or empty values are ignored, so the text can't be cleared through this
            // property.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    baseControl.logoLabel.Text = value;
                }
            }
        }

        [Category("Quick License Manager Web UI")]
        [Description("Font to use on the header of the form.")]
        [XmlIgnore]
        public Font QlmLogoFont
        {
            // Returns null when the label isn't there, and the setter then does nothing.
            get
            {
                if (baseControl.logoLabel != null)
                {
                    return baseControl.logoLabel.Font;
                }
                return null;
            }
            set
            {
                if (baseControl.logoLabel != null)
                {
                    baseControl.logoLabel.Font = value;
                }
            }
        }

        [Category("Quick License Manager Web UI")]
        [Description("Image to display on the header of the form.")]
        [XmlIgnore]
        public Image QlmLogoImage
        {
            get
            {
                if (baseControl.logoPictureBox != null)
                {
                    return baseControl.logoPictureBox.Image;
                }
                return null;
            }
            // A null image is ignored, so the current logo stays in place rather than being
            // removed.
            set
            {
                try
                {
                    if (value != null &&
                        baseControl.logoPictureBox != null)
                    {
                        baseControl.logoPictureBox.Image = value;
                    }
                }
                catch
                {
                }
            }
        }

        [Category("Quick License Manager Web UI")]
        [Description("Background color to display on the header of the form.")]
        [XmlIgnore]
        public Color QlmHeaderBackColor
        {
            // Color.Empty stands for a header panel that doesn't exist.
            get
            {
                if (baseControl.headerPanel != null)
                {
                    return baseControl.headerPanel.BackColor1;
                }
                return Color.Empty;
            }
            // Writes BackColor1 only and leaves GradientMode as it is, unlike QlmHeaderBackColor2.
            set
            {
                try
                {
                    baseControl.headerPanel.BackColor1 = value;
                }
                catch
                {
                }
            }
        }

        [Category("Quick License Manager Web UI")]
        [Description("Second Background color to display a gradient color on the header of the form.")]
        [XmlIgnore]
        public Color QlmHeaderBackColor2
        {
            get
            {
                if (baseControl.headerPanel != null)
                {
                    return baseControl.headerPanel.BackColor2;
                }
                return Color.Empty;
            }
            // Setting the second color also forces a vertical gradient, replacing any other
            // GradientMode on the panel.
            set
            {
                try
                {
                    baseControl.headerPanel.BackColor2 = value;
                    baseControl.headerPanel.GradientMode = LinearGradientMode.Vertical;
                }
                catch
                {
                }
            }
        }
    }
}
