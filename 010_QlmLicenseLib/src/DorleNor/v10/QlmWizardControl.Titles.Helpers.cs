// Written for part 010: the one-line helpers QlmWizardControl.Titles.cs (the wizard's fonts, colours and language) and the
// deactivation page call and that stand nowhere in the code base, the language files of the wizard's texts (written
// and read as XML beside the resource base name), and the activation method page's description under the name the
// wizard uses.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DorleNor.v10
{
    internal static class FontGetter
    {
        public static Font GetFont(Control control) => control.Font;
    }

    internal static class FontApplier
    {
        public static void SetFont(Control control, Font font) => control.Font = font;
        public static void anvc(Control control, Font font) => control.Font = font;
    }

    internal static class ColorGetter
    {
        public static Color GetColor(Control control) => control.ForeColor;
    }

    internal static class ColorSetter
    {
        public static void SetColor(Control control, Color color) => control.ForeColor = color;
        public static void anls(Control control, Color color) => control.ForeColor = color;
    }

    /// <summary>Lays the wizard out again and repaints it after its fonts or colours changed.</summary>
    internal static class LayoutRefresher
    {
        public static void Refresh(QlmWizardControl wizard)
        {
            wizard.PerformLayout();
            wizard.Invalidate(true);
        }
    }

    // The product title is the welcome page's heading.
    internal static class ProductColorReader
    {
        public static Color GetColor(QlmWizardControl wizard) => wizard.welcomePage != null ? wizard.welcomePage.headingLabel.ForeColor : Color.Empty;
    }

    internal static class ProductColorWriter
    {
        public static void SetColor(QlmWizardControl wizard, Color color)
        {
            if (wizard.welcomePage != null) wizard.welcomePage.headingLabel.ForeColor = color;
        }
    }

    internal static class ProductFontReader
    {
        public static Font GetFont(QlmWizardControl wizard) => wizard.welcomePage != null ? wizard.welcomePage.headingLabel.Font : null;
    }

    internal static class ProductFontWriter
    {
        public static void SetFont(QlmWizardControl wizard, Font font)
        {
            if (wizard.welcomePage != null) wizard.welcomePage.headingLabel.Font = font;
        }
    }

    /// <summary>The question asked in the designer before the language is set to none.</summary>
    internal static class ProductNameProvider
    {
        public static string GetMessage() => "With no language, the wizard keeps its current texts and no language file is used. Continue?";
    }

    internal static class LocaleRefresher
    {
        public static void Refresh(QlmWizardControl wizard) => LayoutRefresher.Refresh(wizard);
    }

    /// <summary>The language file of the wizard's texts: &lt;base name&gt;.&lt;language&gt;.xml in the base name's folder
    /// (the program's folder when the base name has none); createFolder makes the folder when it is missing.</summary>
    internal static class ResourceLookup2
    {
        public static string GetUIResourceFilePath(QlmWizardControl wizard, string baseName, string language, bool createFolder)
        {
            string folder = Path.GetDirectoryName(baseName);
            if (string.IsNullOrEmpty(folder))
                folder = AppDomain.CurrentDomain.BaseDirectory;
            if (createFolder && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return Path.Combine(folder, Path.GetFileNameWithoutExtension(baseName) + "." + language + ".xml");
        }
    }

    /// <summary>Writes the texts of the named controls under root, each under its path of names.</summary>
    internal static class ResourceApplier
    {
        public static void WriteLocalizedUIMessages(QlmWizardControl wizard, string filePath, Control root)
        {
            XmlDocument document = new XmlDocument();
            XmlElement messages = document.CreateElement("messages");
            document.AppendChild(messages);
            Write(document, messages, root, string.Empty);
            document.Save(filePath);
        }

        private static void Write(XmlDocument document, XmlElement messages, Control control, string prefix)
        {
            foreach (Control child in control.Controls)
            {
                if (string.IsNullOrEmpty(child.Name))
                    continue;
                string path = prefix + child.Name;
                if (!string.IsNullOrEmpty(child.Text))
                {
                    XmlElement message = document.CreateElement("message");
                    message.SetAttribute("name", path);
                    message.InnerText = child.Text;
                    messages.AppendChild(message);
                }
                Write(document, messages, child, path + ".");
            }
        }
    }

    /// <summary>Gives the named controls under root the texts a language file holds for them.</summary>
    internal static class ResourceLoader
    {
        public static void ReadLocalizedUIMessages(QlmWizardControl wizard, string filePath, Control root)
        {
            XmlDocument document = new XmlDocument { XmlResolver = null };
            document.Load(filePath);
            foreach (XmlElement message in document.SelectNodes("/messages/message"))
            {
                Control control = Find(root, message.GetAttribute("name").Split('.'), 0);
                if (control != null)
                    control.Text = message.InnerText;
            }
        }

        private static Control Find(Control parent, string[] names, int index)
        {
            foreach (Control child in parent.Controls)
            {
                if (child.Name == names[index])
                    return index == names.Length - 1 ? child : Find(child, names, index + 1);
            }
            return null;
        }
    }

    public partial class wizardPageActivationMethod
    {
        internal Label descriptionLabel => DescriptionLabel;
    }
}
