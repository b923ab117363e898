using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;
using QuadeVik.SmartRCController.AlarmDispatcher;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.Event;
using SmartXDisplayDriver.Configuration;

namespace QuadeVik.SmartRCController.Admin
{
	public partial class ConfigruationItemNodeUserControl
	{
		private bool _ConfigIsDirty;

		/// <summary>
		/// Set by every edit; Save and Discard are only enabled while there are unsaved changes.
		/// </summary>
		internal bool ConfigIsDirty
		{
			get { return _ConfigIsDirty; }
			set
			{
				_ConfigIsDirty = value;
				if (_BtnSaveAndLoad != null) _BtnSaveAndLoad.Enabled = value;
				if (_BtnDiscard != null) _BtnDiscard.Enabled = value;
			}
		}

		/// <summary>
		/// Reloads the configuration from the Event Server's stored item (discarding local edits)
		/// and fills every list, tree and setting again.
		/// </summary>
		private void loadCurrentConfig(bool needUpdate)
		{
			conf.LoadConfiguration(needUpdate);
			this.updateGUI();
			UpdateServerAPISettings();
			ConfigIsDirty = false;
		}

		/// <summary>The user-defined events and inputs a dispatch rule can clear its monitor with.</summary>
		private List<TaggedItem> getEventList()
		{
			List<TaggedItem> events = new List<TaggedItem>();
			foreach (Item item in VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.TriggerEvent))
				events.Add(new TaggedItem(item));
			foreach (Item item in VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.InputEvent))
				events.Add(new TaggedItem(item));
			return events;
		}

		/// <summary>The configured SmartRC instances, one row each.</summary>
		private void updateSmartRCInstancesListView()
		{
			_DataGridIncomingEvents.DataSource = null;
			_DataGridIncomingEvents.AutoGenerateColumns = false;
			_DataGridIncomingEvents.Columns.Clear();
			_DataGridIncomingEvents.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = "Name", Width = 260 });
			_DataGridIncomingEvents.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "SmartRCAddress", HeaderText = "Address", Width = 140 });
			_DataGridIncomingEvents.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "SmartRCPort", HeaderText = "Port", Width = 60 });
			_DataGridIncomingEvents.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "MonitorAmount", HeaderText = "Monitors", Width = 70 });
			_DataGridIncomingEvents.DataSource = new List<SmartRCControllerInstance>(conf.SmartRCControllerDefinitionList);
		}

		/// <summary>
		/// The alarm dispatcher tree: one node per instance with one child per monitor, each
		/// tagged with its instance, so the dispatch rule of the selected monitor can be edited.
		/// </summary>
		private void updateSmartRCTreeView()
		{
			_TreeViewSmartRCControllers.BeginUpdate();
			_TreeViewSmartRCControllers.Nodes.Clear();
			foreach (SmartRCControllerInstance instance in conf.SmartRCControllerDefinitionList)
			{
				TreeNode instanceNode = new TreeNode(instance.Name) { Tag = instance };
				for (int i = 0; i < instance.MonitorAmount; i++)
				{
					SmartRCAlarmDispatcherRule rule = instance.AlarmDispatcherRules.FirstOrDefault(r => r.MonitorIndex == i);
					string text = "Monitor " + (i + 1) + (rule != null && rule.Enabled ? " - " + rule.DispatchTypeBehavior : "");
					instanceNode.Nodes.Add(new TreeNode(text) { Tag = instance });
				}
				_TreeViewSmartRCControllers.Nodes.Add(instanceNode);
			}
			_TreeViewSmartRCControllers.ExpandAll();
			_TreeViewSmartRCControllers.EndUpdate();
		}

		/// <summary>The scenarios with the view, view point or camera each monitor shows.</summary>
		private void createScenarioTreeView()
		{
			scenarioSelectTreeView.ImageList = _TreeImageList;
			scenarioSelectTreeView.BeginUpdate();
			scenarioSelectTreeView.Nodes.Clear();
			TreeNode rootNode = new TreeNode("Scenarios") { Tag = "SCENARIOS", Name = "SCENARIOS", ImageIndex = 6, SelectedImageIndex = 6 };
			foreach (ScenarioView scenario in conf.ScenarioViews)
			{
				TreeNode scenarioNode = new TreeNode(scenario.ScenarioName) { Tag = scenario, ImageIndex = 6, SelectedImageIndex = 6 };
				foreach (ScenarioViewMonitor monitor in scenario.ScenarioViewMonitors)
				{
					string shows = monitor.ScenarioViewPoint.ViewPointId != Guid.Empty
						? monitor.ScenarioViewPoint.ViewPointName
						: monitor.MapPresetCamera != null && monitor.MapPresetCamera.CameraGuid != Guid.Empty ? GetCameraOrPlaceholderName(monitor.MapPresetCamera.CameraGuid) : "System View";
					scenarioNode.Nodes.Add(new TreeNode(monitor.ScenarioMonitor.ToString() + " -> " + shows) { Tag = monitor, ImageIndex = 4, SelectedImageIndex = 4 });
				}
				rootNode.Nodes.Add(scenarioNode);
			}
			scenarioSelectTreeView.Nodes.Add(rootNode);
			rootNode.Expand();
			scenarioSelectTreeView.EndUpdate();
		}

		/// <summary>
		/// Shows the layout of the view point on the monitor selected in the scenario tree, as
		/// the view point preview does.
		/// </summary>
		private void updateScenarioPreview()
		{
			monViewPointScenario = default(MapViewPoint);
			layoutRectsScenario = null;
			ScenarioViewMonitor monitor = scenarioSelectTreeView.SelectedNode?.Tag as ScenarioViewMonitor;
			if (monitor != null && monitor.ScenarioViewPoint.ViewPointId != Guid.Empty)
			{
				monViewPointScenario = conf.getViewPointById(monitor.ScenarioViewPoint.ViewPointId);
				if (monViewPointScenario.ViewPointId == Guid.Empty)
					monViewPointScenario = monitor.ScenarioViewPoint;
				int count = monViewPointScenario.ViewPointItems != null ? monViewPointScenario.ViewPointItems.Count : 0;
				layoutRectsScenario = monViewPointScenario.CustomViewLayout == null || monViewPointScenario.CustomViewLayout.Id == Guid.Empty
					? ControlItems.Layout.ViewLayoutsConfiguration.getAutoCalculatedLayout(count).Rectangles
					: monViewPointScenario.CustomViewLayout.Rectangles;
			}
			ScenarioView scenario = (scenarioSelectTreeView.SelectedNode?.Tag as ScenarioView) ?? (scenarioSelectTreeView.SelectedNode?.Parent?.Tag as ScenarioView);
			_RtbScenarioSummary.Text = scenario == null ? "" : scenario.ScenarioName + "\n" + scenario.ScenarioDescription + "\n" + scenario.ScenarioViewMonitors.Count + " monitor(s), " + (scenario.ScenarioActions?.Count ?? 0) + " action(s)";
			_PanelScenarioLayoutPreview.Refresh();
		}

		/// <summary>Draws the cells of the selected monitor's layout, scaled from 1000x1000 to the panel.</summary>
		private void _PanelLayoutPreviewScenario_Paint(object sender, PaintEventArgs e)
		{
			if (layoutRectsScenario == null || layoutRectsScenario.Length == 0)
				return;
			Panel panel = (Panel)sender;
			float wFactor = panel.Width / 1000f;
			float hFactor = panel.Height / 1000f;
			using (Pen pen = new Pen(Color.White, 2f))
			{
				int index = 0;
				foreach (Rectangle rect in layoutRectsScenario)
				{
					RectangleF cell = new RectangleF(rect.X * wFactor, rect.Y * hFactor, rect.Width * wFactor, rect.Height * hFactor);
					e.Graphics.FillRectangle(Brushes.DimGray, cell);
					e.Graphics.DrawRectangle(pen, cell.X, cell.Y, cell.Width, cell.Height);
					object item = monViewPointScenario.ViewPointItems != null && index < monViewPointScenario.ViewPointItems.Count ? monViewPointScenario.ViewPointItems[index] : null;
					string text = item is MapPresetCam cam ? GetCameraOrPlaceholderName(cam.CameraGuid) : item != null ? item.GetType().Name : "";
					e.Graphics.DrawString(text, SystemFonts.DefaultFont, Brushes.White, cell);
					index++;
				}
			}
		}

		#region Instance, view point and scenario buttons

		private void _BtnAddNew_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace(_TxtSmartRCName.Text) || string.IsNullOrWhiteSpace(_TxtSmartRCUrl.Text))
			{
				MessageBox.Show(this, "Please enter a name and the address of the SmartRC instance.", "Add SmartRC Instance", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			SmartRCControllerInstance instance = new SmartRCControllerInstance(Guid.NewGuid(), _TxtSmartRCName.Text.Trim(), _TxtSmartRCUrl.Text.Trim(), (int)numRCPort.Value, _ChkIsSSL.Checked, (int)_NumRCMonitors.Value, _ChkAuthenticate.Checked, _TxtUsername.Text, _TxtPassword.Text);
			conf.SmartRCControllerDefinitionList.Add(instance);
			conf.updateCurrentRDDisplayList();
			updateSmartRCInstancesListView();
			updateSmartRCTreeView();
			ConfigIsDirty = true;
		}

		private void _BtnDeleteSelected_Click(object sender, EventArgs e)
		{
			SmartRCControllerInstance instance = _DataGridIncomingEvents.CurrentRow?.DataBoundItem as SmartRCControllerInstance;
			if (instance == null)
				return;
			conf.SmartRCControllerDefinitionList.Remove(instance);
			conf.updateCurrentRDDisplayList();
			updateSmartRCInstancesListView();
			updateSmartRCTreeView();
			ConfigIsDirty = true;
		}

		private void _BtnSaveAndLoad_Click(object sender, EventArgs e)
		{
			// Saving writes the configuration to the main controller item, then creates, renames
			// or deletes the instance and scenario items to match it.
			conf.Save();
			conf.updateDeviceItemConfig();
			loadCurrentConfig(true);
		}

		private void _BtnDiscard_Click(object sender, EventArgs e)
		{
			loadCurrentConfig(true);
		}

		private void _BtnCreateViewPoint_Click(object sender, EventArgs e)
		{
			OpenViewPointForm(default(MapViewPoint));
		}

		private void _BtnChangeViewPoint_Click(object sender, EventArgs e)
		{
			TreeNode node = viewPointSelectTreeView.SelectedNode;
			if (node?.Tag is MapViewPoint viewPoint || node?.Parent?.Tag is MapViewPoint parentViewPoint && (viewPoint = parentViewPoint).ViewPointId != Guid.Empty)
				OpenViewPointForm(viewPoint);
		}

		private void OpenViewPointForm(MapViewPoint viewPoint)
		{
			CreateViewPointForm form = new CreateViewPointForm(viewPoint);
			form._NewViewPointHandler += (s, ev) =>
			{
				if (ev.ViewPoint is MapViewPoint created && conf.AddOrUpdateViewPoint(created))
				{
					createViewPointTreeView();
					ConfigIsDirty = true;
				}
			};
			form.ShowDialog(this);
		}

		private void _BtnDeleteViewPoint_Click(object sender, EventArgs e)
		{
			if (viewPointSelectTreeView.SelectedNode?.Tag is MapViewPoint viewPoint && conf.DeleteViewPoint(viewPoint.ViewPointId))
			{
				createViewPointTreeView();
				ConfigIsDirty = true;
			}
		}

		private void _BtnCreateScenario_Click(object sender, EventArgs e)
		{
			OpenScenarioForm(null);
		}

		private void _BtnChangeScenario_Click(object sender, EventArgs e)
		{
			ScenarioView scenario = (scenarioSelectTreeView.SelectedNode?.Tag as ScenarioView) ?? (scenarioSelectTreeView.SelectedNode?.Parent?.Tag as ScenarioView);
			if (scenario != null)
				OpenScenarioForm(scenario);
		}

		private void OpenScenarioForm(ScenarioView scenario)
		{
			CreateScenarioViewForm form = new CreateScenarioViewForm(conf, scenario);
			// The dialog starts as a new scenario; a changed one keeps its id, settings and monitors
			// (the numeric fields take only their own range).
			if (scenario != null)
			{
				form.ScenarioViewGuid = scenario.ScenarioViewId;
				form.ScenarioName = scenario.ScenarioName;
				form.ScenarioDescription = scenario.ScenarioDescription;
				form.ScenarioActions = scenario.ScenarioActions;
				form.ScenarioPresets = scenario.ScenarioPresets;
				form.ShowBorder = scenario.ShowBorder;
				form.ShowLabel = scenario.ShowLabel;
				form.BorderSize = Math.Min(30, Math.Max(5, scenario.BorderSize));
				form.BorderColor = scenario.BorderColor;
				form.LabelFontSize = Math.Min(64, Math.Max(6, scenario.LabelFontSize));
				form.LabelTextColor = scenario.LabelTextColor;
				form.LabelBackgroundColor = scenario.LabelBackground;
				if (scenario.LabelAlignement != null) form.LabelAlignement = scenario.LabelAlignement;
				form.setCurrentConfiguration(scenario.ScenarioViewMonitors);
			}
			form._NewScenarioViewHandler += (s, ev) =>
			{
				ScenarioView created = ev.ScenarioView as ScenarioView;
				if (created != null && conf.AddOrUpdateScenario(created))
				{
					createScenarioTreeView();
					ConfigIsDirty = true;
				}
			};
			form.ShowDialog(this);
		}

		private void _BtnDeleteScenario_Click(object sender, EventArgs e)
		{
			ScenarioView scenario = scenarioSelectTreeView.SelectedNode?.Tag as ScenarioView;
			if (scenario != null && conf.DeleteScenario(scenario.ScenarioViewId))
			{
				createScenarioTreeView();
				ConfigIsDirty = true;
			}
		}

		private void _TreeViewSmartRCControllers_AfterSelect(object sender, TreeViewEventArgs e)
		{
			selected_AlarmRCControllerInstance = e.Node.Tag as SmartRCControllerInstance;
			_LblRCName.Text = selected_AlarmRCControllerInstance != null ? selected_AlarmRCControllerInstance.Name : "";
			if (selected_AlarmRCControllerInstance != null && e.Node.Parent != null)
			{
				_NumMonitor.Maximum = Math.Max(1, selected_AlarmRCControllerInstance.MonitorAmount);
				_NumMonitor.Value = e.Node.Index + 1;
				_ChkIsAlarmReceiver.Checked = selected_AlarmRCControllerInstance.AlarmDispatcherRules.Any(r => r.MonitorIndex == e.Node.Index);
				_NumMonitor_ValueChanged(sender, e);
			}
		}

		#endregion
	}
}
