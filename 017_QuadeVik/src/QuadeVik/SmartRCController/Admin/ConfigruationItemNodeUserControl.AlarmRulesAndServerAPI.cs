/*
 * Handles the alarm-dispatch rules per monitor, the Server API settings and a few utility buttons
 * of the SmartRC controller admin control. A rule belongs to the selected controller instance
 * (selected_AlarmRCControllerInstance) and is found in its AlarmDispatcherRules by a zero-based
 * monitor index, which is the one-based _NumMonitor value minus one. The dispatch-type combo
 * decides which rule controls are shown, and Apply writes those controls into the matching rule or
 * into a new one. Almost every edit sets ConfigIsDirty; nothing here saves. The refresh button
 * checks that flag before it reloads everything from the Event Server and discards local edits.
 */
using QuadeVik.SmartRCController.AlarmDispatcher;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.Event;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace QuadeVik.SmartRCController.Admin
{
	public partial class ConfigruationItemNodeUserControl : VideoOS.Platform.Admin.ItemNodeUserControl
	{
		/// <summary>
		/// Loads the rule for the chosen monitor into the controls; with 1 in _NumMonitor, the rule
		/// with MonitorIndex 0 is shown.
		/// </summary>
		private void _NumMonitor_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.selected_AlarmRCControllerInstance != null)
			{
				bool ruleFound = false;
				// The loop does not stop at a match, so when several rules share the index, the
				// last one's values remain in the controls.
				foreach (SmartRCAlarmDispatcherRule smartRCAlarmDispatcherRule in this.selected_AlarmRCControllerInstance.AlarmDispatcherRules)
				{
					if (smartRCAlarmDispatcherRule.MonitorIndex == (int)this._NumMonitor.Value - 1)
					{
						this._CmbQueueBehavior.SelectedIndex = (int)smartRCAlarmDispatcherRule.QueueBehavior;
						// The entry is matched by object id. A rule with no clear event gives
						// null, which matches the first entry whose Value is null; with no such
						// entry, nothing is selected.
						this._CmbEventClearMonitor.SelectedItem = this._CmbEventClearMonitor.Items.Cast<TaggedItem>().FirstOrDefault(t => t.Value?.FQID.ObjectId == smartRCAlarmDispatcherRule.ClearMonitorEvent?.FQID.ObjectId);
						this._CmbDispatchTypeBehavior.SelectedIndex = (int)smartRCAlarmDispatcherRule.DispatchTypeBehavior;
						this._NumMaxAlarmsShown.Value = smartRCAlarmDispatcherRule.MaxAlarmsToShow;
						// ViewColumns is stored as the combo index itself, so it is used directly.
						this._CmbViewColumns.SelectedIndex = smartRCAlarmDispatcherRule.ViewColumns;
						ruleFound = true;
					}
				}
				// With no rule for this monitor, the dispatch type, clear event and view columns
				// go to their defaults and the alarm count goes to 1; the queue behavior keeps its
				// current selection.
				if (!ruleFound)
				{
					this._CmbDispatchTypeBehavior.SelectedIndex = 0;
					this._CmbEventClearMonitor.SelectedIndex = 0;
					this._NumMaxAlarmsShown.Value = 1m;
					this._CmbViewColumns.SelectedIndex = 1;
				}
			}
		}

		private void _ChkIsAlarmReceiver_CheckedChanged(object sender, System.EventArgs e)
		{
			// With no controller selected, the group's visibility is left as it is.
			if (this.selected_AlarmRCControllerInstance != null)
			{
				if (this._ChkIsAlarmReceiver.Checked)
				{
					this._GrpAlarmQueue.Visible = true;
				}
				else
				{
					this._GrpAlarmQueue.Visible = false;
				}
			}
		}

		private void _BtnApplyAlarmDispatchRule_Click(object sender, System.EventArgs e)
		{
			// Apply writes only while a controller is selected and the alarm-receiver box is
			// checked; otherwise nothing changes and the config is not marked dirty.
			if (this.selected_AlarmRCControllerInstance != null && this._ChkIsAlarmReceiver.Checked)
			{
				bool ruleFound = false;
				// The id is cleared first and then set to the rule that was updated or created, so
				// after Apply it names the rule for the current monitor.
				this._selectedAlarmDispatcherRuleId = Guid.Empty;
				foreach (SmartRCAlarmDispatcherRule smartRCAlarmDispatcherRule in this.selected_AlarmRCControllerInstance.AlarmDispatcherRules)
				{
					if (smartRCAlarmDispatcherRule.MonitorIndex == (int)this._NumMonitor.Value - 1)
					{
						smartRCAlarmDispatcherRule.Enabled = this._ChkEnabled.Checked;
						this._selectedAlarmDispatcherRuleId = smartRCAlarmDispatcherRule.AlarmDispatcherRuleId;
						smartRCAlarmDispatcherRule.Enabled = this._ChkEnabled.Checked;
						smartRCAlarmDispatcherRule.QueueBehavior = (QueueBehavior)this._CmbQueueBehavior.SelectedIndex;
						// With no clear-monitor event selected, the rule gets null, as a new rule does.
						smartRCAlarmDispatcherRule.ClearMonitorEvent = (this._CmbEventClearMonitor.SelectedItem as TaggedItem)?.Value;
						smartRCAlarmDispatcherRule.DispatchTypeBehavior = (DispatchTypeBehavior)this._CmbDispatchTypeBehavior.SelectedIndex;
						smartRCAlarmDispatcherRule.MaxAlarmsToShow = (int)this._NumMaxAlarmsShown.Value;
						smartRCAlarmDispatcherRule.ViewColumns = this._CmbViewColumns.SelectedIndex;
						smartRCAlarmDispatcherRule.EnableAlarmInfoInView = this._ChkShowAlarmInfoInView.Checked;
						// The size is stored as a float on this path, for example 10.5.
						smartRCAlarmDispatcherRule.LblFontSize = this._LblFontPreview.Font.Size;
						// The style is stored as its enum text with ", " replaced by "|", so Bold,
						// Italic becomes "Bold|Italic", the form parseFontStyle reads.
						smartRCAlarmDispatcherRule.LblFontStyle = this._LblFontPreview.Font.Style.ToString().Replace(", ", "|");
						smartRCAlarmDispatcherRule.LblFontType = this._LblFontPreview.Font.Name.ToString();
						smartRCAlarmDispatcherRule.LblFrontColor = this._LblFontPreview.ForeColor;
						smartRCAlarmDispatcherRule.CategorieFilterIdList = this.getSelectedCategoryList();
						// Only the shift and share types keep links to other monitors; every other
						// type clears NextMonitor and SharedMonitors.
						if (smartRCAlarmDispatcherRule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToMonitor || smartRCAlarmDispatcherRule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitors || smartRCAlarmDispatcherRule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitorsFixedSequence)
						{
							if (smartRCAlarmDispatcherRule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToMonitor)
							{
								// Shift to monitor keeps one next monitor and no shared list; a
								// selected entry that is not a rule gives Guid.Empty.
								smartRCAlarmDispatcherRule.SharedMonitors.Clear();
								if (this._CmbSelectNextMonitor.SelectedItem is SmartRCAlarmDispatcherRule)
								{
									smartRCAlarmDispatcherRule.NextMonitor = (this._CmbSelectNextMonitor.SelectedItem as SmartRCAlarmDispatcherRule).AlarmDispatcherRuleId;
								}
								else
								{
									smartRCAlarmDispatcherRule.NextMonitor = Guid.Empty;
								}
							}
							else
							{
								smartRCAlarmDispatcherRule.NextMonitor = Guid.Empty;
								// Both share types replace SharedMonitors with a new list of the
								// checked rules' ids and store _NumIndex as SharedIndex.
								List<Guid> list = new List<Guid>();
								foreach (object obj in this._CheckedListShareWithMonitors.CheckedItems)
								{
									list.Add((obj as SmartRCAlarmDispatcherRule).AlarmDispatcherRuleId);
								}
								smartRCAlarmDispatcherRule.SharedMonitors = list;
								smartRCAlarmDispatcherRule.SharedIndex = (int)this._NumIndex.Value;
							}
						}
						else
						{
							smartRCAlarmDispatcherRule.NextMonitor = Guid.Empty;
							smartRCAlarmDispatcherRule.SharedMonitors.Clear();
						}
						ruleFound = true;
						// Stops at the first rule for the monitor, so later rules with the same
						// index are not written.
						break;
					}
				}
				// No rule exists for this monitor, so a new one is built with a fresh id and the
				// controller's id and name.
				if (!ruleFound)
				{
					Guid nextMonitor = Guid.Empty;
					// Here the next monitor is taken for any dispatch type, while the shared list
					// is filled only for the two share types.
					if (this._CmbSelectNextMonitor.SelectedItem != null && this._CmbSelectNextMonitor.SelectedItem.GetType() == typeof(SmartRCAlarmDispatcherRule))
					{
						nextMonitor = (this._CmbSelectNextMonitor.SelectedItem as SmartRCAlarmDispatcherRule).AlarmDispatcherRuleId;
					}
					List<Guid> list2 = new List<Guid>();
					if (this._CmbDispatchTypeBehavior.SelectedIndex == (int)DispatchTypeBehavior.ShareWithMonitors || this._CmbDispatchTypeBehavior.SelectedIndex == (int)DispatchTypeBehavior.ShareWithMonitorsFixedSequence)
					{
						foreach (object obj2 in this._CheckedListShareWithMonitors.CheckedItems)
						{
							list2.Add((obj2 as SmartRCAlarmDispatcherRule).AlarmDispatcherRuleId);
						}
					}
					VideoOS.Platform.Item clearMonitorEvent = null;
					// With no entry selected, the new rule gets a null clear event.
					if (this._CmbEventClearMonitor.SelectedItem != null)
					{
						clearMonitorEvent = (this._CmbEventClearMonitor.SelectedItem as TaggedItem).Value;
					}
					// The font size is cast to int here, so a 10.5 pt preview is stored as 10.
					SmartRCAlarmDispatcherRule smartRCAlarmDispatcherRule2 = new SmartRCAlarmDispatcherRule(Guid.NewGuid(), this.selected_AlarmRCControllerInstance.rcControllerInstanceId, this.selected_AlarmRCControllerInstance.Name, (int)this._NumMonitor.Value - 1, (QueueBehavior)this._CmbQueueBehavior.SelectedIndex, (DispatchTypeBehavior)this._CmbDispatchTypeBehavior.SelectedIndex, nextMonitor, list2, (int)this._NumIndex.Value, (int)this._NumMaxAlarmsShown.Value, this._CmbViewColumns.SelectedIndex, this._ChkShowAlarmInfoInView.Checked, (int)this._LblFontPreview.Font.Size, this._LblFontPreview.Font.Style.ToString().Replace(", ", "|"), this._LblFontPreview.Font.Name, this._LblFontPreview.ForeColor, this._ChkEnabled.Checked, clearMonitorEvent, this.getSelectedCategoryList());
					this.selected_AlarmRCControllerInstance.AlarmDispatcherRules.Add(smartRCAlarmDispatcherRule2);
					this._selectedAlarmDispatcherRuleId = smartRCAlarmDispatcherRule2.AlarmDispatcherRuleId;
				}
				// Both paths mark the config dirty and redraw the tree; the rule lives only in
				// memory until the config is saved.
				this.ConfigIsDirty = true;
				this.updateSmartRCTreeView();
			}
		}

        /// <summary>
        /// Returns the Number of each checked category in list order; an empty list when none is
        /// checked.
        /// </summary>
        private List<int> getSelectedCategoryList()
        {
            List<int> retVal = new List<int>();
            foreach (CategoryItem checkedItem in _CheckListCategorieFilters.CheckedItems)
                retVal.Add(checkedItem.Number);
            return retVal;
        }

		private void _BtnRemove_Click(object sender, System.EventArgs e)
		{
			// Removes a rule only when the selected node holds a dispatch rule; any other node
			// makes the click do nothing.
			if (this.selected_AlarmRCControllerInstance != null && this._TreeViewSmartRCControllers.SelectedNode != null)
			{
				object tag = this._TreeViewSmartRCControllers.SelectedNode.Tag;
				if (tag.GetType() == typeof(SmartRCAlarmDispatcherRule))
				{
					SmartRCAlarmDispatcherRule item = tag as SmartRCAlarmDispatcherRule;
					this.selected_AlarmRCControllerInstance.AlarmDispatcherRules.Remove(item);
					this.ConfigIsDirty = true;
					this.updateSmartRCTreeView();
				}
			}
		}

		/// <summary>
		/// Sets the description text and shows only the controls the chosen dispatch type uses,
		/// going by _CmbDispatchTypeBehavior; any index that matches none of the branches changes
		/// nothing.
		/// </summary>
		private void _CmbQueueBehavior_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The slave type uses none of the display controls, so all of them are hidden and the
			// method returns.
			if (this._CmbDispatchTypeBehavior.SelectedIndex == (int)DispatchTypeBehavior.NONE_SLAVE)
			{
                this._LblBehaviorDescription.Text = SmartRCAlarmDispatcherRule.DESC_DISPATCH_SLAVE;
				this._CheckedListShareWithMonitors.Visible = false;
				this._CmbViewColumns.Visible = false;
				this._LblViewsForInsert.Visible = false;
				this._NumMaxAlarmsShown.Visible = false;
				this._LblMaxAlarmsBeforeQueue.Visible = false;
				this._ChkShowAlarmInfoInView.Visible = false;
				this._CmbSelectNextMonitor.Visible = false;
				this._BtnFontType.Visible = false;
				this._BtnResetFont.Visible = false;
				this._LblFontPreview.Visible = false;
                this._LblIndex.Visible = false;
                this._NumIndex.Visible = false;
                return;
                
            }
			// Shift to monitor shows only the alarm count and the next-monitor combo, and hides
			// the font and view controls.
			if (this._CmbDispatchTypeBehavior.SelectedIndex == (int)DispatchTypeBehavior.ShiftToMonitor)
			{
                this._LblBehaviorDescription.Text = SmartRCAlarmDispatcherRule.DESC_DISPATCH_SHIFT_MONITOR;
				this._NumMaxAlarmsShown.Visible = true;
				this._LblMaxAlarmsBeforeQueue.Visible = true;
				this._CheckedListShareWithMonitors.Visible = false;
				this._CmbSelectNextMonitor.Visible = true;
				this._CmbViewColumns.Visible = false;
				this._LblViewsForInsert.Visible = false;
				this._ChkShowAlarmInfoInView.Visible = false;
				this._BtnResetFont.Visible = false;
				this._BtnFontType.Visible = false;
				this._LblFontPreview.Visible = false;
                this._LblIndex.Visible = false;
                this._NumIndex.Visible = false;
                return;
				
			}
			// The label text and position are set here because the single-view branch sets them
			// differently, to a longer text at x=80.
			if (this._CmbDispatchTypeBehavior.SelectedIndex == (int)DispatchTypeBehavior.ShiftToRow)
			{
                this._LblBehaviorDescription.Text = SmartRCAlarmDispatcherRule.DESC_DISPATCH_SHIFT_ROW;
				this._CmbSelectNextMonitor.Visible = false;
				this._CheckedListShareWithMonitors.Visible = false;
				this._NumMaxAlarmsShown.Visible = true;
				this._LblMaxAlarmsBeforeQueue.Visible = true;
				this._CmbViewColumns.Visible = true;
				this._LblViewsForInsert.Visible = true;
				this._ChkShowAlarmInfoInView.Visible = true;
				this._LblViewsForInsert.Text = "View layout for insert rows:";
				this._LblViewsForInsert.Location = new System.Drawing.Point(150, 238);
				this._ChkShowAlarmInfoInView.Text = "Show Alarm Info in an independant View Item";
				this._BtnResetFont.Visible = true;
				this._BtnFontType.Visible = true;
				this._LblFontPreview.Visible = true;
                this._LblIndex.Visible = false;
                this._NumIndex.Visible = false;
                // The preview is loaded only when a tree node is selected and holds a dispatcher
                // rule.
                object tag = this._TreeViewSmartRCControllers.SelectedNode?.Tag;
				if (tag?.GetType() == typeof(SmartRCAlarmDispatcherRule))
				{
					SmartRCAlarmDispatcherRule smartRCAlarmDispatcherRule = tag as SmartRCAlarmDispatcherRule;
					this._LblFontPreview.Font = new System.Drawing.Font(smartRCAlarmDispatcherRule.LblFontType, smartRCAlarmDispatcherRule.LblFontSize, this.parseFontStyle(smartRCAlarmDispatcherRule.LblFontStyle));
					this._LblFontPreview.ForeColor = System.Drawing.Color.FromArgb(smartRCAlarmDispatcherRule.LblFrontColor.R, smartRCAlarmDispatcherRule.LblFrontColor.G, smartRCAlarmDispatcherRule.LblFrontColor.B);
					this._ChkShowAlarmInfoInView.Checked = smartRCAlarmDispatcherRule.EnableAlarmInfoInView;
					return;
				}
            }
			else if (_CmbDispatchTypeBehavior.SelectedIndex == (int)DispatchTypeBehavior.ShareWithMonitors || _CmbDispatchTypeBehavior.SelectedIndex == (int)DispatchTypeBehavior.ShareWithMonitorsFixedSequence)
			{
				if (_CmbDispatchTypeBehavior.SelectedIndex == (int)DispatchTypeBehavior.ShareWithMonitors)
				{
                    _LblBehaviorDescription.Text = SmartRCAlarmDispatcherRule.DESC_DISPATCH_SHARE_WITH_MONITORS;
                }
				else
				{
                    _LblBehaviorDescription.Text = SmartRCAlarmDispatcherRule.DESC_DISPATCH_SHARE_WITH_MONITORS_FIXED;
                }
				this._NumMaxAlarmsShown.Visible = false;
				this._LblMaxAlarmsBeforeQueue.Visible = false;
				this._CheckedListShareWithMonitors.Visible = true;
				this._CmbSelectNextMonitor.Visible = false;
				this._CmbViewColumns.Visible = false;
				this._LblViewsForInsert.Visible = false;
				this._ChkShowAlarmInfoInView.Visible = true;
				this._ChkShowAlarmInfoInView.Text = "Show Alarm Info as Overlay text";
				this._BtnResetFont.Visible = true;
				this._BtnFontType.Visible = true;
				this._LblFontPreview.Visible = true;
				this._LblIndex.Visible = true;
				this._NumIndex.Visible = true;
				object tag2 = this._TreeViewSmartRCControllers.SelectedNode?.Tag;
				if (tag2?.GetType() == typeof(SmartRCAlarmDispatcherRule))
				{
					SmartRCAlarmDispatcherRule smartRCAlarmDispatcherRule2 = tag2 as SmartRCAlarmDispatcherRule;
					this._LblFontPreview.Font = new System.Drawing.Font(smartRCAlarmDispatcherRule2.LblFontType, smartRCAlarmDispatcherRule2.LblFontSize, this.parseFontStyle(smartRCAlarmDispatcherRule2.LblFontStyle));
					this._LblFontPreview.ForeColor = System.Drawing.Color.FromArgb(smartRCAlarmDispatcherRule2.LblFrontColor.R, smartRCAlarmDispatcherRule2.LblFrontColor.G, smartRCAlarmDispatcherRule2.LblFrontColor.B);
					this._ChkShowAlarmInfoInView.Checked = smartRCAlarmDispatcherRule2.EnableAlarmInfoInView;
					return;
				}
			}
			else if (_CmbDispatchTypeBehavior.SelectedIndex == (int)DispatchTypeBehavior.ShareInSingleView)
			{
                _LblBehaviorDescription.Text = SmartRCAlarmDispatcherRule.DESC_DISPATCH_SHARE_SINGLE_VIEW;
				this._CmbSelectNextMonitor.Visible = false;
				this._CheckedListShareWithMonitors.Visible = false;
				this._NumMaxAlarmsShown.Visible = false;
				this._LblMaxAlarmsBeforeQueue.Visible = false;
				this._CmbViewColumns.Visible = true;
				this._LblViewsForInsert.Text = "View Layout for inserting first Camera of Alarm:";
				this._LblViewsForInsert.Location = new System.Drawing.Point(80, 238);
				this._LblViewsForInsert.Visible = true;
				this._ChkShowAlarmInfoInView.Visible = true;
				this._ChkShowAlarmInfoInView.Text = "Show Alarm Info as Overlay text";
				this._BtnResetFont.Visible = true;
				this._BtnFontType.Visible = true;
				this._LblFontPreview.Visible = true;
                this._LblIndex.Visible = false;
                this._NumIndex.Visible = false;
                object tag3 = this._TreeViewSmartRCControllers.SelectedNode?.Tag;
				if (tag3?.GetType() == typeof(SmartRCAlarmDispatcherRule))
				{
					SmartRCAlarmDispatcherRule smartRCAlarmDispatcherRule3 = tag3 as SmartRCAlarmDispatcherRule;
					this._LblFontPreview.Font = new System.Drawing.Font(smartRCAlarmDispatcherRule3.LblFontType, smartRCAlarmDispatcherRule3.LblFontSize, this.parseFontStyle(smartRCAlarmDispatcherRule3.LblFontStyle));
					this._LblFontPreview.ForeColor = System.Drawing.Color.FromArgb(smartRCAlarmDispatcherRule3.LblFrontColor.R, smartRCAlarmDispatcherRule3.LblFrontColor.G, smartRCAlarmDispatcherRule3.LblFrontColor.B);
					this._ChkShowAlarmInfoInView.Checked = smartRCAlarmDispatcherRule3.EnableAlarmInfoInView;
					return;
				}
			}
		}

		/// <summary>
		/// Reads a style string stored as tokens joined by "|" and looks at only the first two
		/// tokens. Each token starts as Bold and becomes Italic or Regular only on a
		/// case-insensitive match, so an unknown token counts as Bold; a single token gives its own
		/// style. Examples: "Italic" gives Italic, "Regular|Italic" gives Italic, "Bold|Italic"
		/// gives Bold|Italic.
		/// </summary>
		private System.Drawing.FontStyle parseFontStyle(string fontStyle)
		{
			// Both parts start as Bold, which is what any token other than Italic or Regular
			// yields.
			System.Drawing.FontStyle fontStyle2 = System.Drawing.FontStyle.Bold;
			System.Drawing.FontStyle fontStyle3 = System.Drawing.FontStyle.Bold;
			// An empty string splits into one empty token, which stays Bold.
			string[] array = fontStyle.Split(new char[]
			{
				'|'
			});
			if (array[0].ToLower().Equals(System.Drawing.FontStyle.Italic.ToString().ToLower()))
			{
				fontStyle2 = System.Drawing.FontStyle.Italic;
			}
			else if (array[0].ToLower().Equals(System.Drawing.FontStyle.Regular.ToString().ToLower()))
			{
				fontStyle2 = System.Drawing.FontStyle.Regular;
			}
			if (array.Length > 1)
			{
				if (array[1].ToLower().Equals(System.Drawing.FontStyle.Italic.ToString().ToLower()))
				{
					fontStyle3 = System.Drawing.FontStyle.Italic;
				}
				else if (array[1].ToLower().Equals(System.Drawing.FontStyle.Regular.ToString().ToLower()))
				{
					fontStyle3 = System.Drawing.FontStyle.Regular;
				}
			}
			// Regular is zero in FontStyle, so ORing it adds nothing.
			return array.Length > 1 ? fontStyle2 | fontStyle3 : fontStyle2;
		}

		private void _BtnFontType_Click(object sender, System.EventArgs e)
		{
			// The dialog starts from the preview's font and color; only OK copies the choice back
			// to the preview, which Apply later writes into the rule.
			this.fontDialog1.ShowColor = true;
			this.fontDialog1.Font = this._LblFontPreview.Font;
			this.fontDialog1.Color = this._LblFontPreview.ForeColor;
			if (this.fontDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this._LblFontPreview.Font = this.fontDialog1.Font;
				this._LblFontPreview.ForeColor = this.fontDialog1.Color;
			}
		}

		private void _BtnResetFont_Click(object sender, System.EventArgs e)
		{
			// Only resets the preview to defaultFont and defaultFontColor; the rule changes only
			// when Apply runs.
			this._LblFontPreview.ForeColor = this.defaultFontColor;
			this._LblFontPreview.Font = this.defaultFont;
		}

		private void UpdateServerAPISettings()
		{
			// Copies the stored Server API values from conf into the controls.
			this._ChkServerAPI_Enabled.Checked = this.conf.ServerAPI_Enabled;
			this._NumServerAPIPort.Value = this.conf.ServerAPI_Port;
			this._TxtServerAPI_SSLCertificationPath.Text = this.conf.ServerAPI_CertPath;
			this._TxtServerAPI_CertPass.Text = this.conf.ServerAPI_CertPass;
			this._RadioServerAPI_IndividualUser.Checked = this.conf.ServerAPI_IsIndividualUser;
			// Both radios are set from the one flag, so exactly one is checked; the enabled state
			// of the username and password boxes follows the same flag.
			this._RadioServerAPI_VMSUser.Checked = !this.conf.ServerAPI_IsIndividualUser;
			if (this.conf.ServerAPI_IsIndividualUser)
			{
				this._TxtServerAPI_Username.Enabled = (this._TxtServerAPI_Password.Enabled = true);
			}
			else
			{
				this._TxtServerAPI_Username.Enabled = (this._TxtServerAPI_Password.Enabled = false);
			}
			this._TxtServerAPI_Username.Text = this.conf.ServerAPI_Username;
			this._TxtServerAPI_Password.Text = this.conf.ServerAPI_Password;
			this._TxtServerAPI_AdminUsername.Text = this.conf.ServerAPI_AdminUsername;
            this._TxtServerAPI_AdminPassword.Text = this.conf.ServerAPI_AdminPassword;
        }

		private void _RadioServerAPI_IndividualUser_CheckedChanged(object sender, System.EventArgs e)
		{
			// Enables the admin credential boxes too, which UpdateServerAPISettings does not set.
			this._TxtServerAPI_Username.Enabled = true;
			this._TxtServerAPI_Password.Enabled = true;
			this._TxtServerAPI_AdminUsername.Enabled = true;
			this._TxtServerAPI_AdminPassword.Enabled = true;
			this.ConfigIsDirty = true;
		}

		private void _RadioServerAPI_VMSUser_CheckedChanged(object sender, System.EventArgs e)
		{
			this._TxtServerAPI_Username.Enabled = false;
			this._TxtServerAPI_Password.Enabled = false;
			this._TxtServerAPI_AdminUsername.Enabled = false;
			this._TxtServerAPI_AdminPassword.Enabled = false;
			this.ConfigIsDirty = true;
		}

		private void _ChkEnableServerAPI_CheckedChanged(object sender, System.EventArgs e)
		{
			this.ConfigIsDirty = true;
		}

		private void _NumPortServerAPI_ValueChanged(object sender, System.EventArgs e)
		{
			this.ConfigIsDirty = true;
		}

		private void _btnSSLCert_Click(object sender, System.EventArgs e)
		{
			// Only puts the chosen path into the text box; conf is not changed here.
			if (this.openFileDialogCert.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this._TxtServerAPI_SSLCertificationPath.Text = this.openFileDialogCert.FileName;
			}
		}

		private void _TxtServerAPI_SSLCertificationPath_TextChanged(object sender, System.EventArgs e)
		{
			this.ConfigIsDirty = true;
		}

		private void _TxtServerAPI_CertPass_TextChanged(object sender, System.EventArgs e)
		{
			this.ConfigIsDirty = true;
		}

		private void _btnGetYaml_Click(object sender, System.EventArgs e)
		{
			if (this.saveFileDialogOpenAPIYaml.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The source is SmartRCServerAPI.yaml in the OpenAPI folder next to the running
				// assembly.
				string directoryName = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string fileName = "SmartRCServerAPI.yaml";
				string openApiFolder = System.IO.Path.Combine(directoryName, "OpenAPI");
				string yamlPath = System.IO.Path.Combine(openApiFolder, fileName);
				// If the source file is missing, the handler ends without a message.
				if (System.IO.File.Exists(yamlPath))
				{
					try
					{
						// The copy overwrites the chosen target, and Explorer then opens with the
						// copy selected; a failure in either step is shown in a message box.
						System.IO.File.Copy(yamlPath, this.saveFileDialogOpenAPIYaml.FileName, true);
						Process.Start("explorer.exe", "/select,\"" + this.saveFileDialogOpenAPIYaml.FileName + "\"");
					}
					catch (System.Exception ex)
					{
						MessageBox.Show("Failed to copy file: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}

		private void _UserSettingsTextChanged(object sender, System.EventArgs e)
		{
			this.ConfigIsDirty = true;
		}

		private void UpdateDownloadButtonState()
		{
			if (_BtnDownloadCA != null)
			{
				// The download button is enabled only while a file exists at _caCerPath.
				_BtnDownloadCA.Enabled = System.IO.File.Exists(_caCerPath);
			}
		}

		private void _BtnDownloadCA_Click(object sender, EventArgs e)
		{
			// The file is checked again at click time; when it is missing, the button state is
			// refreshed so the button turns off.
			if (!System.IO.File.Exists(_caCerPath))
			{
				MessageBox.Show("The Root CA file could not be found. Please ensure the Event Server is running on this machine and has generated the certificates.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				UpdateDownloadButtonState();
				return;
			}

			using (SaveFileDialog sfd = new SaveFileDialog())
			{
				sfd.Filter = "Certificate Files (*.cer)|*.cer";
				sfd.FileName = "SmartRCController_Root_CA.cer";
				sfd.Title = "Save Root CA Certificate for Distribution";

				if (sfd.ShowDialog() == DialogResult.OK)
				{
					try
					{
						// Overwrites an existing file at the chosen target.
						System.IO.File.Copy(_caCerPath, sfd.FileName, true);
						MessageBox.Show("Certificate saved successfully!\n\nTo trust this Web Panel, copy this file to the client devices, double-click it, and install it into the 'Trusted Root Certification Authorities' store.", "Export Successful", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					catch (Exception ex)
					{
						MessageBox.Show("Error saving certificate: " + ex.Message, "Export Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}

		private void _CmbScenarioAlarmBehavior_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.ConfigIsDirty = true;
		}

		private void _BtnManual_Click(object sender, EventArgs e)
		{
			try
			{
				string fileName = "SmartRCController_Manual.pdf";

				// The manual is looked for in the Manual folder beside the assembly and opened
				// with the shell's default handler for PDF files.
				string pluginFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string manualPath = System.IO.Path.Combine(pluginFolder, "Manual", fileName);

				if (System.IO.File.Exists(manualPath))
				{
					Process.Start(manualPath);
				}
				else
				{
					MessageBox.Show("The manual could not be found at:\n" + manualPath, "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show("An error occurred while trying to open the manual:\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void ConfigruationItemNodeUserControl_SizeChanged(object sender, EventArgs e)
		{
			// The tab control never gets smaller than 1280x720, so below that client size it
			// reaches past the visible area.
			tabControl1.Width = Math.Max(this.ClientSize.Width, 1280); tabControl1.Height = Math.Max(this.ClientSize.Height, 720);
		}

		private void _BtnRefreshInstances_Click(object sender, EventArgs e)
		{
			try
			{
				// With unsaved edits the user must confirm, because the reload replaces the local
				// state.
				if (ConfigIsDirty)
				{
					var warn = MessageBox.Show(this, "You have unsaved changes. Refreshing from the Event Server will discard unsaved local edits. Continue?", "Refresh Instances", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (warn != DialogResult.Yes) return;
				}

				// Re-read from Event Server for both main controller and child instance definitions
				VideoOS.Platform.Configuration.Instance.RefreshConfiguration(SmartRCControllerDefinition.SmartRCMainControllerKind);
				VideoOS.Platform.Configuration.Instance.RefreshConfiguration(SmartRCControllerDefinition.SmartRCInstance_Kind);

				// The incoming-events grid is unbound before loadCurrentConfig(true) rebuilds the
				// view from the refreshed configuration.
				_DataGridIncomingEvents.DataSource = null;
				loadCurrentConfig(true);
				// The flag is cleared after the reload, so the control counts as matching the
				// stored configuration.
				ConfigIsDirty = false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Error refreshing instances: " + ex.Message, "Refresh Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
    }
}
