/*
 * Builds a wizard page in code for one AddressFilter, with a check box for UseFilter and two
 * spinners for the "fullmatch" and "nomatch" ratings. Edits go straight into the filter.
 * UpdateValues copies the filter's values into the controls; the constructor calls it, and so does
 * AddressFilter.UpdatePropertyPageUI later. While UpdateValues runs, a flag keeps the change
 * handlers from writing those values back.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.GeoCoder.Filter
{
    /// <summary>
    /// Settings page of a rating criterion: whether it is used and its ratings for a full and a
    /// missing match. OK (Next) returns to the criteria page, like that page does itself.
    /// </summary>
    public class CriterionPage : WizardPage
    {
        private readonly AddressFilter m_Filter;
        private CheckBox chkUseFilter;
        private NumericUpDown numFullMatch;
        private NumericUpDown numNoMatch;
        /// <summary>
        /// True only while UpdateValues fills the controls, so their change events do not write
        /// back into the filter or raise a status change.
        /// </summary>
        private bool m_Updating;

        public CriterionPage(AddressFilter filter)
        {
            m_Filter = filter;
            Name = "CriterionPage";
            Caption = "Bewertungskriterium " + filter.Name;
            Description = filter.Description;
            ShowFinish = false;
            Size = new System.Drawing.Size(611, 350);

            chkUseFilter = new CheckBox();
            chkUseFilter.Text = "Kriterium verwenden";
            chkUseFilter.AutoSize = true;
            chkUseFilter.Location = new System.Drawing.Point(20, 20);
            chkUseFilter.CheckedChanged += new System.EventHandler(chkUseFilter_CheckedChanged);
            Controls.Add(chkUseFilter);

            // The rows start 30 pixels apart; each label sits 3 pixels lower than its spinner to
            // line up the text.
            numFullMatch = AddParameter("Bewertung bei Übereinstimmung:", "fullmatch", 60);
            numNoMatch = AddParameter("Bewertung ohne Übereinstimmung:", "nomatch", 90);

            NextPressed += new System.ComponentModel.CancelEventHandler(CriterionPage_NextPressed);
            // Runs after the handlers are attached; m_Updating keeps this first fill from marking
            // the filter as changed.
            UpdateValues();
        }

        /// <summary>
        /// Shows the criterion's current values.
        /// </summary>
        public void UpdateValues()
        {
            m_Updating = true;
            chkUseFilter.Checked = m_Filter.UseFilter;
            // A stored rating must lie within the spinner's range of 0 to 100, or setting Value
            // throws.
            numFullMatch.Value = m_Filter.Parameters["fullmatch"];
            numNoMatch.Value = m_Filter.Parameters["nomatch"];
            m_Updating = false;
        }

        private NumericUpDown AddParameter(string text, string parameter, int top)
        {
            Label lbl = new Label();
            lbl.Text = text;
            lbl.AutoSize = true;
            lbl.Location = new System.Drawing.Point(20, top + 3);
            Controls.Add(lbl);

            NumericUpDown num = new NumericUpDown();
            num.Minimum = 0;
            num.Maximum = 100;
            num.Size = new System.Drawing.Size(50, 20);
            num.Location = new System.Drawing.Point(250, top);
            num.ValueChanged += (s, e) =>
            {
                if (!m_Updating)
                {
                    // Each spinner's lambda captures its own parameter key, so one handler body
                    // serves both ratings; the spinner has no decimal places, so the cast keeps
                    // the whole number.
                    m_Filter.Parameters[parameter] = (int)num.Value;
                }
            };
            Controls.Add(num);
            return num;
        }

        private void chkUseFilter_CheckedChanged(object sender, System.EventArgs e)
        {
            // Returning when nothing differs means a repeated CheckedChanged neither marks changes
            // nor raises the status event.
            if (m_Updating || m_Filter.UseFilter == chkUseFilter.Checked)
            {
                return;
            }

            // The FilterManager spreads the criterion's weight over the other criteria.
            m_Filter.UseFilter = chkUseFilter.Checked;
            m_Filter.HasChanges = true;
            // The event is raised after UseFilter holds the new state, so its listeners read the
            // new value.
            m_Filter.FireStatusChangedEvent("UseFilter");
        }

        private void CriterionPage_NextPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling stops the wizard's normal step forward; the handlers have already stored
            // every edit, so nothing is saved here.
            e.Cancel = true;
            ParentWizard.GoBack();
        }
    }
}
