using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VideoOS.Platform;

using VideoOS.Platform.UI;

using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapHandler;
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.MIPPlugin.SmartControlRoom;
using System.Collections.Generic;
using System.Reflection;

namespace BellaLix.Plugin.Map.MapContentType.MapProperties
{
	/// <summary>
	/// Form to create a carroussel of cameras.
	/// </summary>
	public class CreateCarrousselForm : System.Windows.Forms.Form
	{
#region global variables
		public ImageList _TreeImageList;
		private CarrousselViewItem carrousselViewItem;
		public event NewCarrousselHandler _NewCarrousselHandler;
		/// <summary>
		/// Default time to present every camera.
		/// </summary>
		private int _defaultSeconds = 10;
		private int _currentSelectedSeconds = 10;
#endregion

#region UI
        private System.Windows.Forms.TreeView cameraTreeView;
		private System.Windows.Forms.TreeView carrousselTreeView;
		private System.Windows.Forms.Button addSelected;
		private System.Windows.Forms.Button removeSelected;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button applySettings;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.DomainUpDown _upDownDefaultTime;
		private System.Windows.Forms.DomainUpDown _upDownCameraTime;
#endregion

		private System.ComponentModel.IContainer components = null;
#region 'Regions'
		/// <summary>
		/// Constructor.
		/// </summary>
		///<param name="carrousselItems">
		/// </param>
		public CreateCarrousselForm(List<CarrousselItem> carrousselItems)
		{
			if (carrousselItems == null)
			{
				carrousselItems = new List<CarrousselItem>();
			}

			this.carrousselViewItem = new CarrousselViewItem(carrousselItems);

			// LoadResources
			var assembly = Assembly.GetExecutingAssembly();
			var assemblyName = assembly.GetName().Name;
			this._TreeImageList = new System.Windows.Forms.ImageList();
			this._TreeImageList.Images.Add(Image.FromStream(assembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.Camera 16 n p.png")));
			this._TreeImageList.Images.Add(Image.FromStream(assembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.Server 16 n p.png")));
			this._TreeImageList.Images.Add(Image.FromStream(assembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.Carousel.gif")));

			InitializeComponent();

			updateCulture();

			updateFormTheme();

            this.cameraTreeView.ImageList = this._TreeImageList;
			this.carrousselTreeView.ImageList = this._TreeImageList;

			this.initializeTreeWithCameras();
			this.updateCarrousselTreeView();
		}
#endregion

		private void updateFormTheme()
        {
            this.BackColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.BackgroundColor;
            this.ForeColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.TextColor;
            this.button1.ForeColor = Color.Black;
            this.button2.ForeColor = Color.Black;
            this.cancelButton.ForeColor = Color.Black;
            this.applySettings.ForeColor = Color.Black;
            this.addSelected.ForeColor = Color.Black;
            this.removeSelected.ForeColor = Color.Black;
        }

#region Private functions

		private void initializeTreeWithCameras()
		{
			TreeView treeView = this.cameraTreeView;
			treeView.Scrollable = true;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();


			List<Item> agregarServidores = ControllerManagerExtension.Instance.GetAllServerItems();

			foreach (Item serverItem in agregarServidores)
			{
				List<TaggedItemOwn> camerasByServer = ControllerManagerExtension.Instance.GetCameraByServerList(serverItem);

				if (camerasByServer.Count > 0)
				{
					TreeNode serverNode = new TreeNode();
					serverNode.Text = serverItem.Name;
					serverNode.ImageIndex = 1;
					serverNode.SelectedImageIndex = 1;

					foreach (TaggedItemOwn camera in camerasByServer)
					{
						TreeNode cameraNode = new TreeNode();
						cameraNode.Text = camera.Text;
						cameraNode.Tag = camera.Value.FQID.ObjectId;
						cameraNode.ImageIndex = 0;
						cameraNode.SelectedImageIndex = 0;

						serverNode.Nodes.Add(cameraNode);
					}


					treeView.Nodes.Add(serverNode);
					serverNode.Expand();
				}
			}

			treeView.Sort();
            treeView.EndUpdate();
		}

        private void updateCarrousselTreeView()
        {
            TreeView treeView = this.carrousselTreeView;
            treeView.Scrollable = true;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();

            foreach (CarrousselItem cItem in carrousselViewItem.CarrousselItems)
            {
                TreeNode tn = new TreeNode(){ Text = this.getNameOfCamera(cItem.CamId) + " / " + (cItem.TimeMsSeconds / 1000).ToString() + " seconds" };
                tn.Tag = cItem;
                tn.SelectedImageIndex = 0;
                tn.ImageIndex = 0;
                treeView.Nodes.Add(tn);
            }

            treeView.EndUpdate();
        }
#endregion
#region Clean up any resources being used.
		private void dispose(object sender, System.EventArgs e)
		{
			Dispose( true );
		}
#endregion

        #region UI triggers
        #region private functions
        private string getNameOfCamera(Guid camera)
        {
            string name = "";

            try
            {
                Item camItem = Configuration.Instance.GetItem(camera, VideoOS.Platform.Kind.Camera);

                if (camItem != null)
                {
                    name = camItem.Name;
                }
            }
            catch (Exception)
            {
                return name;
            }

            return name;
        }
#endregion

        /// <summary>
		/// Add selected camera to carroussel.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void addSelectedClicked(object sender, System.EventArgs e)
        {
			try
			{
                Guid camId = (Guid)this.cameraTreeView.SelectedNode.Tag;
				this.carrousselViewItem.CarrousselItems.Add(new CarrousselItem(camId, int.Parse(this._upDownDefaultTime.Text) * 1000));
				this.updateCarrousselTreeView();
			}
			catch (Exception)
			{
			}
		}

        /// <summary>
        /// Remove selected camera from carroussel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void removeSelectedClicked(object sender, System.EventArgs e)
		{

			if (this.carrousselTreeView.SelectedNode != null)
			{
				this.carrousselViewItem.CarrousselItems.Remove(this.carrousselTreeView.SelectedNode.Tag as CarrousselItem);
				this.updateCarrousselTreeView();

				if (this.carrousselViewItem.CarrousselItems.Count == 0) {
					this.removeSelected.Enabled = false;
				}
			}
		}

		#region Cancel button
        private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
        }
		#endregion

		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Node.Tag != null && e.Node.Tag.GetType() == typeof(CarrousselItem))
			{
				this.removeSelected.Enabled = true;

				this._upDownCameraTime.Enabled = true;
				this._upDownCameraTime.Text = ((e.Node.Tag as CarrousselItem).TimeMsSeconds / 1000).ToString();

				if (this.carrousselTreeView.Nodes.Count > 1)
                {
					if (this.carrousselTreeView.SelectedNode.Index > 0)
                    {
						this.button1.Enabled = true;
					}
                    else
                    {
						this.button1.Enabled = false;
					}

					if (this.carrousselTreeView.SelectedNode.Index < (this.carrousselTreeView.Nodes.Count - 1))
					{
						this.button2.Enabled = true;
					}
					else
					{
						this.button2.Enabled = false;
					}
				}
				else
				{
					this.button1.Enabled = false;
					this.button2.Enabled = false;
				}

			}
			else {
				this.removeSelected.Enabled = false;

				this._upDownCameraTime.Enabled = false;
				this._upDownCameraTime.Text = this._upDownDefaultTime.Text;

				this.button1.Enabled = false;
				this.button2.Enabled = false;
			}
		}

		private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node.Tag != null && e.Node.Tag.GetType() == typeof(Guid))
			{
				this.addSelected.Enabled = true;
			}
            else {
				this.addSelected.Enabled = false;
			}
		}

		private void OnUp(System.Object sender, System.EventArgs e)
		{
			if (this.carrousselTreeView.SelectedNode != null)
			{
				int index = this.carrousselTreeView.SelectedNode.Index;
				CarrousselItem camera = this.carrousselViewItem.CarrousselItems[index];
				this.carrousselViewItem.CarrousselItems.RemoveAt(index);
				this.carrousselViewItem.CarrousselItems.Insert(index - 1, camera);
				this.updateCarrousselTreeView();
				this.carrousselTreeView.SelectedNode = this.carrousselTreeView.Nodes[index - 1];
			}
		}

		private void OnDown(object sender, EventArgs e)
		{
			if (this.carrousselTreeView.SelectedNode != null)
			{
				int index = this.carrousselTreeView.SelectedNode.Index;
				CarrousselItem camera = this.carrousselViewItem.CarrousselItems[index];
				this.carrousselViewItem.CarrousselItems.RemoveAt(index);
				this.carrousselViewItem.CarrousselItems.Insert(index + 1, camera);
				this.updateCarrousselTreeView();
				this.carrousselTreeView.SelectedNode = this.carrousselTreeView.Nodes[index + 1];
			}
		}

		private void _upDownDefaultTime_TextChanged(object sender, EventArgs e)
		{
			var aux = this._defaultSeconds;
			try
			{
				this._defaultSeconds = int.Parse(this._upDownDefaultTime.Text);
			}
			catch (Exception)
			{
				this._defaultSeconds = aux;
				this._upDownDefaultTime.Text = aux.ToString();
			}
		}

		private void _upDownCameraTime_TextChanged(object sender, EventArgs e)
		{
			var aux = this._currentSelectedSeconds;
			try
			{
				this._currentSelectedSeconds = int.Parse(this._upDownCameraTime.Text);

				if (this.carrousselTreeView.SelectedNode != null)
				{
					int index = this.carrousselTreeView.SelectedNode.Index;
					var cItem = this.carrousselTreeView.SelectedNode.Tag as CarrousselItem;
					cItem.TimeMsSeconds = this._currentSelectedSeconds * 1000;
					this.updateCarrousselTreeView();
					this.carrousselTreeView.SelectedNode = this.carrousselTreeView.Nodes[index];
				}
                else
                {
					this._currentSelectedSeconds = aux;
					this._upDownCameraTime.Enabled = false;
					this._upDownCameraTime.Text = aux.ToString();
				}
			}
			catch (Exception)
            {
				this._currentSelectedSeconds = aux;
				this._upDownCameraTime.Text = aux.ToString();
			}
		}


        private void applySettings_Click(object sender, EventArgs e)
        {
			if (this._NewCarrousselHandler != null)
			{
				this._NewCarrousselHandler(this, new NewCarrousselEvent(this.carrousselViewItem));
				this.Dispose(true);
			}
		}
        #endregion

	#region Autogenerated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.cameraTreeView = new System.Windows.Forms.TreeView();
			this.carrousselTreeView = new System.Windows.Forms.TreeView();
			this.addSelected = new System.Windows.Forms.Button();
			this.removeSelected = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.applySettings = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this._upDownDefaultTime = new System.Windows.Forms.DomainUpDown();
			this._upDownCameraTime = new System.Windows.Forms.DomainUpDown();
			this.SuspendLayout();
			// 
			// cameraTreeView
			// 
			this.cameraTreeView.HideSelection = false;
            this.cameraTreeView.Location = new System.Drawing.Point(13, 12);
			this.cameraTreeView.Name = "cameraTreeView";
            this.cameraTreeView.Size = new System.Drawing.Size(253, 381);
			this.cameraTreeView.TabIndex = 3;
			this.cameraTreeView.NodeMouseClick += this.OnNodeMouseClick;
			// 
			// carrousselTreeView
			// 
			this.carrousselTreeView.HideSelection = false;
            this.carrousselTreeView.Location = new System.Drawing.Point(332, 12);
			this.carrousselTreeView.Name = "carrousselTreeView";
            this.carrousselTreeView.Size = new System.Drawing.Size(296, 381);
			this.carrousselTreeView.TabIndex = 4;
			this.carrousselTreeView.AfterSelect += this.OnAfterSelect;
			// 
			// addSelected
			// 
			this.addSelected.BackColor = System.Drawing.SystemColors.Control;
			this.addSelected.Enabled = false;
            this.addSelected.Location = new System.Drawing.Point(276, 165);
			this.addSelected.Name = "addSelected";
            this.addSelected.Size = new System.Drawing.Size(47, 23);
			this.addSelected.TabIndex = 7;
			this.addSelected.Text = ">>";
			this.addSelected.UseVisualStyleBackColor = false;
			this.addSelected.Click += addSelectedClicked;
			// 
			// removeSelected
			// 
			this.removeSelected.BackColor = System.Drawing.SystemColors.Control;
			this.removeSelected.Enabled = false;
            this.removeSelected.Location = new System.Drawing.Point(276, 194);
			this.removeSelected.Name = "removeSelected";
            this.removeSelected.Size = new System.Drawing.Size(47, 23);
			this.removeSelected.TabIndex = 8;
			this.removeSelected.Text = "<<";
			this.removeSelected.UseVisualStyleBackColor = false;
			this.removeSelected.Click += removeSelectedClicked;
			// 
			// cancelButton
			// 
			this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
			this.cancelButton.Location = new System.Drawing.Point(430, 445);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(96, 23);
			this.cancelButton.TabIndex = 9;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = false;
			this.cancelButton.Click += this.cancelButton_Click;
			// 
			// applySettings
			// 
			this.applySettings.BackColor = System.Drawing.SystemColors.Control;
			this.applySettings.Location = new System.Drawing.Point(532, 445);
			this.applySettings.Name = "applySettings";
			this.applySettings.Size = new System.Drawing.Size(96, 23);
			this.applySettings.TabIndex = 10;
			this.applySettings.Text = "Apply";
			this.applySettings.UseVisualStyleBackColor = false;
			this.applySettings.Click += this.applySettings_Click;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(10, 404);
			this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
			this.label1.TabIndex = 35;
			this.label1.Text = "Default seconds:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(329, 404);
			this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
			this.label2.TabIndex = 36;
			this.label2.Text = "Seconds:";
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.SystemColors.Control;
			this.button1.Enabled = false;
			this.button1.Location = new System.Drawing.Point(532, 399);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(47, 23);
			this.button1.TabIndex = 37;
			this.button1.Text = "Up";
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += OnUp;
			// 
			// button2
			// 
			this.button2.BackColor = System.Drawing.SystemColors.Control;
			this.button2.Enabled = false;
			this.button2.Location = new System.Drawing.Point(581, 399);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(47, 23);
			this.button2.TabIndex = 38;
			this.button2.Text = "Down";
			this.button2.UseVisualStyleBackColor = false;
			this.button2.Click += OnDown;
			// 
			// _upDownDefaultTime
			// 
			this._upDownDefaultTime.Enabled = false;
			this._upDownDefaultTime.Items.Add("120");
			this._upDownDefaultTime.Items.Add("110");
			this._upDownDefaultTime.Items.Add("100");
			this._upDownDefaultTime.Items.Add("95");
			this._upDownDefaultTime.Items.Add("90");
			this._upDownDefaultTime.Items.Add("85");
			this._upDownDefaultTime.Items.Add("80");
			this._upDownDefaultTime.Items.Add("75");
			this._upDownDefaultTime.Items.Add("70");
			this._upDownDefaultTime.Items.Add("65");
			this._upDownDefaultTime.Items.Add("60");
			this._upDownDefaultTime.Items.Add("55");
			this._upDownDefaultTime.Items.Add("50");
			this._upDownDefaultTime.Items.Add("45");
			this._upDownDefaultTime.Items.Add("40");
			this._upDownDefaultTime.Items.Add("35");
			this._upDownDefaultTime.Items.Add("30");
			this._upDownDefaultTime.Items.Add("25");
			this._upDownDefaultTime.Items.Add("20");
			this._upDownDefaultTime.Items.Add("19");
			this._upDownDefaultTime.Items.Add("18");
			this._upDownDefaultTime.Items.Add("17");
			this._upDownDefaultTime.Items.Add("16");
			this._upDownDefaultTime.Items.Add("15");
			this._upDownDefaultTime.Items.Add("14");
			this._upDownDefaultTime.Items.Add("13");
			this._upDownDefaultTime.Items.Add("12");
			this._upDownDefaultTime.Items.Add("10");
			this._upDownDefaultTime.Items.Add("9");
			this._upDownDefaultTime.Items.Add("8");
			this._upDownDefaultTime.Items.Add("7");
			this._upDownDefaultTime.Items.Add("6");
			this._upDownDefaultTime.Items.Add("5");
			this._upDownDefaultTime.Location = new System.Drawing.Point(104, 401);
			this._upDownDefaultTime.Name = "_upDownDefaultTime";
			this._upDownDefaultTime.Size = new System.Drawing.Size(50, 20);
			this._upDownDefaultTime.TabIndex = 39;
			this._upDownDefaultTime.Text = "10";
			this._upDownDefaultTime.TextChanged += this._upDownDefaultTime_TextChanged;
			// 
			// _upDownCameraTime
			// 
			this._upDownCameraTime.Enabled = false;
			this._upDownCameraTime.Items.Add("120");
			this._upDownCameraTime.Items.Add("110");
			this._upDownCameraTime.Items.Add("100");
			this._upDownCameraTime.Items.Add("95");
			this._upDownCameraTime.Items.Add("90");
			this._upDownCameraTime.Items.Add("85");
			this._upDownCameraTime.Items.Add("80");
			this._upDownCameraTime.Items.Add("75");
			this._upDownCameraTime.Items.Add("70");
			this._upDownCameraTime.Items.Add("65");
			this._upDownCameraTime.Items.Add("60");
			this._upDownCameraTime.Items.Add("55");
			this._upDownCameraTime.Items.Add("50");
			this._upDownCameraTime.Items.Add("45");
			this._upDownCameraTime.Items.Add("40");
			this._upDownCameraTime.Items.Add("35");
			this._upDownCameraTime.Items.Add("30");
			this._upDownCameraTime.Items.Add("25");
			this._upDownCameraTime.Items.Add("20");
			this._upDownCameraTime.Items.Add("19");
			this._upDownCameraTime.Items.Add("18");
			this._upDownCameraTime.Items.Add("17");
			this._upDownCameraTime.Items.Add("16");
			this._upDownCameraTime.Items.Add("15");
			this._upDownCameraTime.Items.Add("14");
			this._upDownCameraTime.Items.Add("13");
			this._upDownCameraTime.Items.Add("12");
			this._upDownCameraTime.Items.Add("10");
			this._upDownCameraTime.Items.Add("9");
			this._upDownCameraTime.Items.Add("8");
			this._upDownCameraTime.Items.Add("7");
			this._upDownCameraTime.Items.Add("6");
			this._upDownCameraTime.Items.Add("5");
			this._upDownCameraTime.Location = new System.Drawing.Point(387, 401);
			this._upDownCameraTime.Name = "_upDownCameraTime";
			this._upDownCameraTime.Size = new System.Drawing.Size(50, 20);
			this._upDownCameraTime.TabIndex = 40;
			this._upDownCameraTime.Text = "10";
			this._upDownCameraTime.TextChanged += this._upDownCameraTime_TextChanged;
			// 
			// CreateCarrousselForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(640, 486);
			this.Controls.Add(this._upDownCameraTime);
			this.Controls.Add(this._upDownDefaultTime);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.applySettings);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.removeSelected);
			this.Controls.Add(this.addSelected);
			this.Controls.Add(this.carrousselTreeView);
			this.Controls.Add(this.cameraTreeView);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateCarrousselForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Create new Carroussel";
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.Magenta;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	#endregion

		#region Culture dependent support
		/// <summary>
		/// Updates the culture.
		/// </summary>
		private void updateCulture()
		{
			this.Text = MapContentControlResources.ViewpointFormTitel;
			this.applySettings.Text = MapContentControlResources.gApply;
			this.cancelButton.Text = MapContentControlResources.gCancel;
		}
		#endregion
	}
}
