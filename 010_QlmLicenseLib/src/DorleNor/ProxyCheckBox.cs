// Written for the build: the flat check box the dialogs of DorleNor.v10 place; its back colour follows its state
// (OnBackColor when checked, OffBackColor when not).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    public partial class ProxyCheckBox : CheckBox
    {
        private Color onBackColor = SystemColors.ActiveBorder;
        private Color offBackColor = Color.WhiteSmoke;

        public new AutoSizeMode AutoSizeMode { get { return GetAutoSizeMode(); } set { SetAutoSizeMode(value); } }
        public Color HoverColor { get; set; }
        public Color BorderColor { get; set; }
        public bool SolidStyle { get; set; }
        public Font TextFont { get { return Font; } set { Font = value; } }
        public Color OnBackColor { get { return onBackColor; } set { onBackColor = value; ApplyState(); } }
        public Color OffBackColor { get { return offBackColor; } set { offBackColor = value; ApplyState(); } }

        protected override void OnCheckedChanged(EventArgs e)
        {
            ApplyState();
            base.OnCheckedChanged(e);
        }

        private void ApplyState()
        {
            BackColor = Checked ? onBackColor : offBackColor;
        }
    }
}
