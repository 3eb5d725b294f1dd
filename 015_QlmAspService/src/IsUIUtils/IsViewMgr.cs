/*
 * Keeps a table of forms keyed by integer id and hosts at most one of them at a time inside a
 * given panel. AddView registers a form and stamps the id on it, and ShowView swaps the hosted
 * form for the one with the requested id. The other methods read the current id or act on every
 * registered form. The table handles lookup by id, while m_selected tracks which form is docked in
 * the panel and carries its toolbar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using IsControlPanel.Utilities;
using IsUtils;
using IsCommCtrl;

namespace IsUIUtils
{
    /****************************************************************************
     *     
     * IsViewMgr
     * 
     ****************************************************************************/ 
    public class IsViewMgr
        {
        #region definitions
        //*************************************************************************
        // private members
        //*************************************************************************
		const string cm_srcFile = "IsViewMgr" ;
		/// <summary>
		/// Maps boxed int ids to IsForm instances; ListDictionary compares keys with Equals, so
		/// equal id values find the same entry.
		/// </summary>
		private ListDictionary m_displays;
		/// <summary>
		/// Form currently docked in the panel, or null until the first successful ShowView.
		/// </summary>
		private IsForm m_selected;
        private Panel m_parentPanel;
        #endregion
        #region methods
        /***********************************************************
         * constructors
         ***********************************************************/ 
        public IsViewMgr(Panel parent)
            {
			m_displays = new ListDictionary();
            m_parentPanel = parent;
            }
        /// <summary>
        /// Returns the id of the docked form, or 0 when none has been shown yet.
        /// </summary>
        public int GetCurrentView()
            {
            if (m_selected != null)
                return m_selected.m_formID;
            else
                return 0;
            }

        public void AddView(IsForm form, int id)
            {
            try
                {
                IsAssert.bNotNull(form, false);
			    // Add throws on a duplicate id, so the exception is logged below and the form's
			    // m_formID stays unchanged, because the assignment comes after Add.
			    m_displays.Add(id, form);
                form.m_formID = id;
                }
            catch(System.Exception x3)
                {
                IsEventLog.Error(IsApp.m_evtLog, x3, 10, "AddView");
                }
            }

        public void RemoveView(int id)
            {
			// A missing id is ignored; m_selected and the panel are not touched, so a removed form
			// that is showing stays docked and GetCurrentView can still return its id.
			m_displays.Remove(id);
            }
        
        public IsForm ShowView(int id)
            {
			IsForm displayForm = (IsForm)m_displays[id];
            if (displayForm != null)
                {
                try
                    {
                    // The outgoing form is applied, loses its toolbar and is taken out of the
                    // panel before the new one is added, so the panel hosts one form at a time.
                    if (m_selected != null)
                        {
                        // Showing the already docked form only logs a warning and returns it; the
                        // finally block still runs on this return.
                        if (m_selected == displayForm)
                            {
                            IsEventLog.Warning(IsApp.m_evtLog, "" + id + "", 15, "ShowView");
                            return m_selected;
                            }
                        m_selected.Apply();
                        m_selected.RemoveToolBar();
                        m_parentPanel.Controls.Remove(m_selected);
                        }
                    m_parentPanel.Parent.BackColor = SystemColors.Window;
				    if (displayForm.Visible == false)
                            displayForm.Show();
				    displayForm.FormBorderStyle = FormBorderStyle.None;
                    m_parentPanel.Controls.Add(displayForm);
                    displayForm.Width = m_parentPanel.Width;
                    displayForm.Height = m_parentPanel.Height;
                    // Dock Fill keeps the form sized to the panel on later resizes, while the
                    // explicit Width and Height size it before layout runs.
                    displayForm.Dock = DockStyle.Fill;
                    displayForm.BackColor = SystemColors.Window;
				    displayForm.AddToolBar();
				    // Assigned last, so if any step above throws, m_selected keeps its earlier
				    // value.
				    m_selected = displayForm;
                    }
                catch(System.Exception x4)
                    {
                    IsEventLog.Debug(x4.ToString());
                    IsEventLog.Error(IsApp.m_evtLog, x4, 5, "ShowView");
                    }
                finally
                    {
                    // Runs on every path, so both colours end as Window whatever was set in
                    // the try block.
                    m_parentPanel.Parent.BackColor = SystemColors.Window;
                    displayForm.BackColor = SystemColors.Window;
                    }
                }
            else
                IsEventLog.Warning(IsApp.m_evtLog, "Displaying invalid view "+id+" (™)", 10, "ShowView");
            // Null when the id is not registered.
            return displayForm;
            }
        public void RemoveAllViews()
            {
            // Only toolbars are removed; docked forms stay in the panel and m_selected keeps its
            // value after the table is cleared.
            IDictionaryEnumerator enumerator = m_displays.GetEnumerator();
            while (enumerator.MoveNext())
                {
                IsForm form = (IsForm)enumerator.Value;
                form.RemoveToolBar();
                }
		    m_displays.Clear();		
            }
        public void ApplyAllViews()
            {
            IDictionaryEnumerator enumerator = m_displays.GetEnumerator();
            while (enumerator.MoveNext())
                {
                IsForm form = (IsForm)enumerator.Value;
                form.Apply();
                }
            }
        #endregion
        }
    }
