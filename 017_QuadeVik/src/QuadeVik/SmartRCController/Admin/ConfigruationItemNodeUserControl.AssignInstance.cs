/*
 * Handles the assign/replace button and two small admin actions. The button takes the SmartRC
 * instance selected in the incoming grid and asks the user, in a dialog built in code, which other
 * entry of conf's definition list it replaces. The selected row's address, port, monitor count and
 * tunnel session move onto that entry, and the selected row is removed. The display list and grid
 * are then refreshed and the configuration is marked dirty, so nothing reaches the Event Server
 * until the user saves. Clicking the license label opens the license list and refreshes license
 * info, and Dispose releases designer components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using VideoOS.Platform;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.Configuration;

namespace QuadeVik.SmartRCController.Admin
{
    public partial class ConfigruationItemNodeUserControl : VideoOS.Platform.Admin.ItemNodeUserControl
    {

        /// <summary>
        /// Any exception thrown inside is caught by the handler at the bottom and shown in an error
        /// box, so no failure reaches the admin host.
        /// </summary>
        private void _BtnAssignReplaceInstance_Click(object sender, EventArgs e)
        {
            try
            {
                // CurrentRow is null when the grid is empty or nothing is selected, so the user
                // gets a hint and nothing changes.
                if (_DataGridIncomingEvents.CurrentRow == null)
                {
                    MessageBox.Show(this, "Please select the newly registered SmartRC row in the table first.", "Select Source Row", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The as cast gives null if the bound row is not a SmartRCControllerInstance, and
                // the handler then returns silently.
                var sourceNewInstance = _DataGridIncomingEvents.CurrentRow.DataBoundItem as QuadeVik.SmartRCController.Event.SmartRCControllerInstance;
                if (sourceNewInstance == null) return;

                // Candidates are matched by id, not by reference, so any entry sharing the
                // source's id is excluded too. For example, a list of three entries that includes
                // the source offers two choices.
                List<QuadeVik.SmartRCController.Event.SmartRCControllerInstance> otherInstances = conf.SmartRCControllerDefinitionList
                    .Where(i => i.rcControllerInstanceId != sourceNewInstance.rcControllerInstanceId)
                    .ToList();

                // This is reached when the source is the only entry, or when every entry shares
                // its id.
                if (otherInstances.Count == 0)
                {
                    MessageBox.Show(this, "There are no other SmartRC instances in the list to assign/replace.", "No Target Instances", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The using block disposes the dialog and its child controls, so
                // comboInst.SelectedItem must be read inside it, as it is below.
                using (Form promptForm = new Form())
                {
                    promptForm.Text = "Assign / Replace Existing SmartRC Instance";
                    promptForm.Size = new System.Drawing.Size(460, 210);
                    promptForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                    promptForm.StartPosition = FormStartPosition.CenterParent;
                    promptForm.MaximizeBox = false;
                    promptForm.MinimizeBox = false;

                    Label lbl = new Label { Text = $"Assign '{sourceNewInstance.Name}' ({sourceNewInstance.SmartRCAddress})\nto replace which existing configured SmartRC instance?", Location = new System.Drawing.Point(15, 15), Size = new System.Drawing.Size(420, 40) };
                    ComboBox comboInst = new ComboBox { Location = new System.Drawing.Point(15, 65), Size = new System.Drawing.Size(415, 25), DropDownStyle = ComboBoxStyle.DropDownList };
                    foreach (var inst in otherInstances)
                    {
                        comboInst.Items.Add(new InstanceComboItem(inst));
                    }
                    // Index 0 exists because the empty-list case has already returned.
                    comboInst.SelectedIndex = 0;

                    // Setting DialogResult on the buttons closes the modal form with that result
                    // without click handlers. The doubled ampersand shows one literal ampersand.
                    Button btnOk = new Button { Text = "Assign && Replace", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(230, 120), Size = new System.Drawing.Size(115, 30) };
                    Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(355, 120), Size = new System.Drawing.Size(75, 30) };

                    promptForm.Controls.AddRange(new Control[] { lbl, comboInst, btnOk, btnCancel });
                    // Enter triggers Assign and Esc triggers Cancel.
                    promptForm.AcceptButton = btnOk;
                    promptForm.CancelButton = btnCancel;

                    if (promptForm.ShowDialog(this) == DialogResult.OK)
                    {
                        InstanceComboItem selectedItem = comboInst.SelectedItem as InstanceComboItem;
                        if (selectedItem != null)
                        {
                            // The target keeps its own rcControllerInstanceId and Name, and only
                            // the fields below are overwritten from the source.
                            var targetInst = selectedItem.Instance;

                            // Replace: copy networking and monitor details from source
                            targetInst.SmartRCAddress = sourceNewInstance.SmartRCAddress;
                            targetInst.SmartRCPort = sourceNewInstance.SmartRCPort;
                            targetInst.MonitorAmount = sourceNewInstance.MonitorAmount;

                            // Transfer the active tunnel session to the target instance
                            if (sourceNewInstance.ActiveTunnelSession != null)
                            {
                                // The session is kept in a local before the source's reference is
                                // cleared, so the background send still has it.
                                var freshTunnel = sourceNewInstance.ActiveTunnelSession;
                                targetInst.ActiveTunnelSession = freshTunnel;
                                sourceNewInstance.ActiveTunnelSession = null;

                                // Send the assigned id to the controller through the tunnel
                                Guid idToAssign = targetInst.rcControllerInstanceId;
                                // The task is not awaited, so the handler continues at once and a
                                // failed send is not caught by the surrounding catch. The id is
                                // copied first so the lambda does not read targetInst later.
                                Task.Run(() => freshTunnel.SendAssignedIdUpdateAsync(idToAssign));
                            }

                            // Remove the incoming temporary new instance from the configuration list
                            conf.SmartRCControllerDefinitionList.Remove(sourceNewInstance);

                            // Update UI grids
                            conf.updateCurrentRDDisplayList();
                            // The grid's current binding is detached before updateGUI runs.
                            _DataGridIncomingEvents.DataSource = null;
                            updateGUI();

                            ConfigIsDirty = true;

                            // sourceNewInstance is still referenced locally, so its address can be
                            // shown after its removal from the list.
                            MessageBox.Show(this, $"Successfully assigned '{sourceNewInstance.SmartRCAddress}' to '{targetInst.Name}'.\n\nClick 'Save and Load' to apply the changes to the Event Server.", "Instance Assigned", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown.
                MessageBox.Show(this, "Error assigning instance: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void _LblLicInfo_Click(object sender, EventArgs e)
        {
            LicenseListForm licForm = new LicenseListForm();
            // updateLicense runs only after this modal form closes.
            licForm.ShowDialog();
            updateLicense();
        }

        /// <summary>
        /// Designer components are released only when disposing is true, and base.Dispose is always
        /// called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
