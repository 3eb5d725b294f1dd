/*
 * Saves a form's window geometry to a pipe-separated string and restores it, while the instance
 * members give derived forms virtual hooks and state flags to override. GeometryToString writes
 * position, size, state, centre point and machine name; GeometryFromString reads the same field
 * order back, so the two must change together. Restored normal positions are pulled onto a visible
 * screen by AdjustPointToVisibleScreen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IsUIUtils
{
    /// <summary>
    /// Base form with helpers to store and restore the window geometry.
    /// </summary>
    public class IsForm : Form
    {
        #region delegates

        /// <summary>
        /// Callback signatures matching the virtual hooks below, though OnActivateDone itself also
        /// takes a wmiEvent flag that this delegate lacks.
        /// </summary>
        public delegate void OnActivateDoneDelegate(string strFileName, bool bResult, string strErrorMsg);

        public delegate void OnReportProgressDelegate(string strMsg, int nInc);

        public delegate void OnSaveDoneDelegate(string strFileName, bool bResult, string strErrorMsg);

        #endregion

        /// <summary>
        /// Defaults to true, so a form that never sets CanLeave reports that it may be left.
        /// </summary>
        private bool m_bCanLeave = true;
        public int m_formID;
        protected bool m_bInitialized;

        public IsForm()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanLeave
        {
            get => m_bCanLeave;
            set => m_bCanLeave = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Initialized
        {
            get => m_bInitialized;
            set => m_bInitialized = value;
        }

        public virtual void InitializeComponentNow()
        {
        }

        public virtual bool Apply()
        {
            return true;
        }

        public virtual void OnActivateDone(string strFileName, bool bResult, bool wmiEvent, string strErrorMsg)
        {
        }

        public virtual void OnReportProgress(string strMsg, int nInc)
        {
        }

        public virtual void OnSaveDone(string strFileName, bool bResult, string strErrorMsg)
        {
        }

        /// <summary>
        /// Expects the GeometryToString layout: fields 0-1 location, 2-3 size, 4 window state, 5-6
        /// centre point, 7 machine name. A null or empty string leaves the form untouched, and a
        /// state such as Minimized matches neither branch and also changes nothing.
        /// </summary>
        public static void GeometryFromString(string thisWindowGeometry, Form formIn, bool restoreLocation)
        {
            if (string.IsNullOrEmpty(thisWindowGeometry))
                return;
            var valuesCommaSep = thisWindowGeometry.Split('|');
            var windState = valuesCommaSep[4];
            if (string.Compare(windState, "normal", true) == 0)
            {
                var p = new Point(Convert.ToInt32(valuesCommaSep[0]), Convert.ToInt32(valuesCommaSep[1]));
                var s = new Size(Convert.ToInt32(valuesCommaSep[2]), Convert.ToInt32(valuesCommaSep[3]));
                // Normal location and size are applied only when field 7 equals this machine's
                // name, compared case-insensitively; otherwise the form keeps its current
                // geometry.
                if (string.Compare(System.Environment.MachineName, valuesCommaSep[7], true) == 0)
                {
                    if (restoreLocation)
                    {
                        p = AdjustPointToVisibleScreen(formIn, p);
                        formIn.Location = p; // Note - we must also set the start location to manual else setting the size below will undo this
                        formIn.StartPosition = FormStartPosition.Manual;
                    }
                    formIn.Size = s;
                    formIn.WindowState = FormWindowState.Normal; // must be last
                }
            }
            else if (string.Compare(windState, "maximized", true) == 0)
            {
                // This branch places the form at the saved centre point and makes no machine-name
                // comparison.
                if (restoreLocation)
                {
                    formIn.Location = new Point(Convert.ToInt32(valuesCommaSep[5]), Convert.ToInt32(valuesCommaSep[6]));
                    formIn.StartPosition = FormStartPosition.Manual;
                }

                formIn.WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// If no screen's bounds contain p, it is replaced by a point 50 pixels right of and below
        /// the parent's or the primary screen's top-left. Example: p = (-3000, 10) with one
        /// 1920x1080 screen at (0,0) and no parent gives (50, 50).
        /// </summary>
        private static Point AdjustPointToVisibleScreen(Form f, Point p)
        {
            // ReSharper disable once AccessToModifiedClosure
            if (!Screen.AllScreens.Any(a => a.Bounds.Contains(p)))
            {
                // 50 pixels inside the upper left of the parent or of the primary screen
                if (f.Parent != null)
                    p = new Point(f.Parent.Left + 50, f.Parent.Top + 50);
                else
                    p = new Point(Screen.PrimaryScreen.Bounds.Left + 50, Screen.PrimaryScreen.Bounds.Top + 50);
            }

            return p;
        }

        public static string GeometryToString(Form mainForm)
        {
            // Example: location (100, 50), size 800x600 and state Normal give
            // "100|50|800|600|Normal|500|350|" followed by the machine name, where 500 = 100 +
            // 800/2 and 350 = 50 + 600/2.
            var strMainWindowGeometry = mainForm.Location.X + "|" + mainForm.Location.Y +
                                        "|" + mainForm.Size.Width + "|" + mainForm.Size.Height +
                                        "|" + mainForm.WindowState +
                                        "|" + (mainForm.Location.X + mainForm.Size.Width / 2) +
                                        "|" + (mainForm.Location.Y + mainForm.Size.Height / 2) +
                                        "|" + Environment.MachineName;
            return strMainWindowGeometry;
        }

        public static string ScreensGeometryToString()
        {
            var strRet = "";
            for (var i = 0; i < Screen.AllScreens.Length; i++)
            {
                // Each screen's Rectangle text is appended with no separator, e.g.
                // "{X=0,Y=0,Width=1920,Height=1080}" per screen.
                strRet = strRet + Screen.AllScreens[i].Bounds;
            }

            return strRet;
        }
    }
}
