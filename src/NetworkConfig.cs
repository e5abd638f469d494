/*
 * Edits an IPv4 network configuration in a Windows form: one of four addressing modes, optional
 * static address, mask, broadcast, gateway and routes, and switches for discovery and time service
 * with a list of time servers. ValidateForm reads the controls into a packager NetworkConfig,
 * flags each bad field with the error provider, and returns null if any check fails; Save, Create
 * package and the hidden Test button all call it first and stop on null. PopulateForm goes the
 * other way, filling the controls from a config that FromXml read from default.netcfg at load or
 * from a file the user opens. Form1_Load seeds locale-based time servers before loading that
 * default file, and New clears the form and runs Form1_Load again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using CALDEZO.Packager;
using System.ComponentModel;
using System.Security.Principal;

namespace EvteVel
{
	/// <summary>
	/// The form is both the editor and the host for the file and package commands on its menu
	/// strip.
	/// </summary>
	public class NetworkConfig : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owns errorProvider1 (created with this container) so Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox netCfgBox;
		/// <summary>
		/// Holds every static-address control and the route list; DhcpSelect_CheckedChanged enables
		/// it only for the two modes that use static settings.
		/// </summary>
		private System.Windows.Forms.GroupBox staticNetCfgBox;
		private System.Windows.Forms.RadioButton staticOnlyRadioBtn;
		private System.Windows.Forms.RadioButton dhcpStaticRadioBtn;
		private System.Windows.Forms.RadioButton dhcpOnlyRadioButton;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox gatewayText;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox broadcastText;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox maskText;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox ipAddressText;
		/// <summary>
		/// Three columns in a fixed order, address, mask and gateway, which IsRouteValid and
		/// ValidateForm read back as Text, SubItems[1] and SubItems[2].
		/// </summary>
		private System.Windows.Forms.ListView routesListView;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button routeDelButton;
		private System.Windows.Forms.Button routeAddButton;
		private System.Windows.Forms.GroupBox netSvcBox;
		private System.Windows.Forms.ListBox ntpServerList;
		private System.Windows.Forms.CheckBox ntpCheck;
		private System.Windows.Forms.CheckBox mDNSCheck;
		private System.Windows.Forms.Button ntpServerDelButton;
		private System.Windows.Forms.Button ntpServerAddButton;
		private System.Windows.Forms.Label label6;
		/// <summary>
		/// Carries the per-control error icons that ValidateForm sets and clears.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProvider1;
		/// <summary>
		/// Hidden at design time; its handler shows the validated config as text.
		/// </summary>
		private System.Windows.Forms.Button testButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.RadioButton dhcpIPv4LLRadioBtn;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem fileToolStripMenuItem;
		private ToolStripMenuItem newToolStripMenuItem;
		private ToolStripMenuItem openToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator;
		private ToolStripMenuItem saveToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem exitToolStripMenuItem;
		private ToolStripMenuItem toolsToolStripMenuItem;
		private ToolStripMenuItem optionsToolStripMenuItem;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem aboutToolStripMenuItem;

		/// <summary>
		/// Releasing the container disposes the components registered with it; base.Dispose handles
		/// the controls in the form's Controls collection.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout and event wiring. The static group starts disabled and DHCP-only starts
		/// checked, which matches what DhcpSelect_CheckedChanged would produce. The New, Open,
		/// Save, Exit and Create update package menu items route to the handlers further down.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkConfig));
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.netCfgBox = new System.Windows.Forms.GroupBox();
            this.staticNetCfgBox = new System.Windows.Forms.GroupBox();
            this.routeDelButton = new System.Windows.Forms.Button();
            this.routeAddButton = new System.Windows.Forms.Button();
            this.routesListView = new System.Windows.Forms.ListView();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.gatewayText = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.broadcastText = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.maskText = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ipAddressText = new System.Windows.Forms.TextBox();
            this.staticOnlyRadioBtn = new System.Windows.Forms.RadioButton();
            this.dhcpStaticRadioBtn = new System.Windows.Forms.RadioButton();
            this.dhcpOnlyRadioButton = new System.Windows.Forms.RadioButton();
            this.netSvcBox = new System.Windows.Forms.GroupBox();
            this.ntpServerDelButton = new System.Windows.Forms.Button();
            this.ntpServerList = new System.Windows.Forms.ListBox();
            this.ntpServerAddButton = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.ntpCheck = new System.Windows.Forms.CheckBox();
            this.mDNSCheck = new System.Windows.Forms.CheckBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.testButton = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.dhcpIPv4LLRadioBtn = new System.Windows.Forms.RadioButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.netCfgBox.SuspendLayout();
            this.staticNetCfgBox.SuspendLayout();
            this.netSvcBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Network address";
            this.columnHeader1.Width = 99;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Network mask";
            this.columnHeader2.Width = 91;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Gateway";
            this.columnHeader3.Width = 56;
            // 
            // netCfgBox
            // 
            this.netCfgBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.netCfgBox.Controls.Add(this.dhcpIPv4LLRadioBtn);
            this.netCfgBox.Controls.Add(this.staticNetCfgBox);
            this.netCfgBox.Controls.Add(this.staticOnlyRadioBtn);
            this.netCfgBox.Controls.Add(this.dhcpStaticRadioBtn);
            this.netCfgBox.Controls.Add(this.dhcpOnlyRadioButton);
            this.netCfgBox.Location = new System.Drawing.Point(12, 27);
            this.netCfgBox.Name = "netCfgBox";
            this.netCfgBox.Size = new System.Drawing.Size(308, 451);
            this.netCfgBox.TabIndex = 0;
            this.netCfgBox.TabStop = false;
            this.netCfgBox.Text = "IP configuration";
            // 
            // staticNetCfgBox
            // 
            this.staticNetCfgBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.staticNetCfgBox.Controls.Add(this.routeDelButton);
            this.staticNetCfgBox.Controls.Add(this.routeAddButton);
            this.staticNetCfgBox.Controls.Add(this.routesListView);
            this.staticNetCfgBox.Controls.Add(this.label5);
            this.staticNetCfgBox.Controls.Add(this.label4);
            this.staticNetCfgBox.Controls.Add(this.gatewayText);
            this.staticNetCfgBox.Controls.Add(this.label3);
            this.staticNetCfgBox.Controls.Add(this.broadcastText);
            this.staticNetCfgBox.Controls.Add(this.label2);
            this.staticNetCfgBox.Controls.Add(this.maskText);
            this.staticNetCfgBox.Controls.Add(this.label1);
            this.staticNetCfgBox.Controls.Add(this.ipAddressText);
            this.staticNetCfgBox.Enabled = false;
            this.staticNetCfgBox.Location = new System.Drawing.Point(6, 111);
            this.staticNetCfgBox.Name = "staticNetCfgBox";
            this.staticNetCfgBox.Size = new System.Drawing.Size(296, 334);
            this.staticNetCfgBox.TabIndex = 3;
            this.staticNetCfgBox.TabStop = false;
            this.staticNetCfgBox.Text = "Static IP Parameters";
            // 
            // routeDelButton
            // 
            this.routeDelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.routeDelButton.Enabled = false;
            this.routeDelButton.Location = new System.Drawing.Point(206, 305);
            this.routeDelButton.Name = "routeDelButton";
            this.routeDelButton.Size = new System.Drawing.Size(55, 23);
            this.routeDelButton.TabIndex = 11;
            this.routeDelButton.Text = "Remove";
            this.routeDelButton.UseVisualStyleBackColor = true;
            this.routeDelButton.Click += new System.EventHandler(this.routeDelButton_Click);
            // 
            // routeAddButton
            // 
            this.routeAddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.routeAddButton.Location = new System.Drawing.Point(145, 305);
            this.routeAddButton.Name = "routeAddButton";
            this.routeAddButton.Size = new System.Drawing.Size(55, 23);
            this.routeAddButton.TabIndex = 10;
            this.routeAddButton.Text = "Add";
            this.routeAddButton.UseVisualStyleBackColor = true;
            this.routeAddButton.Click += new System.EventHandler(this.routeAddButton_Click);
            // 
            // routesListView
            // 
            this.routesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.routesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.routesListView.FullRowSelect = true;
            this.routesListView.Location = new System.Drawing.Point(6, 161);
            this.routesListView.MultiSelect = false;
            this.routesListView.Name = "routesListView";
            this.routesListView.ShowGroups = false;
            this.routesListView.Size = new System.Drawing.Size(255, 138);
            this.routesListView.TabIndex = 9;
            this.routesListView.UseCompatibleStateImageBehavior = false;
            this.routesListView.View = System.Windows.Forms.View.Details;
            this.errorProvider1.SetIconAlignment(this.routesListView, System.Windows.Forms.ErrorIconAlignment.TopRight);
            this.errorProvider1.SetIconPadding(this.routesListView, 3);
            this.routesListView.SelectedIndexChanged += new System.EventHandler(this.routesListView_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 142);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(69, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Static routes:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(17, 98);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Default gateway:";
            // 
            // gatewayText
            // 
            this.gatewayText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gatewayText.Location = new System.Drawing.Point(110, 95);
            this.gatewayText.Name = "gatewayText";
            this.gatewayText.Size = new System.Drawing.Size(151, 20);
            this.gatewayText.TabIndex = 7;
            this.errorProvider1.SetIconPadding(this.gatewayText, 3);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(98, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Broadcast address:";
            // 
            // broadcastText
            // 
            this.broadcastText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.broadcastText.Location = new System.Drawing.Point(110, 69);
            this.broadcastText.Name = "broadcastText";
            this.broadcastText.Size = new System.Drawing.Size(151, 20);
            this.broadcastText.TabIndex = 5;
            this.errorProvider1.SetIconPadding(this.broadcastText, 3);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Network mask:";
            // 
            // maskText
            // 
            this.maskText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.maskText.Location = new System.Drawing.Point(110, 43);
            this.maskText.Name = "maskText";
            this.maskText.Size = new System.Drawing.Size(151, 20);
            this.maskText.TabIndex = 3;
            this.errorProvider1.SetIconPadding(this.maskText, 3);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(43, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "IP Address:";
            // 
            // ipAddressText
            // 
            this.ipAddressText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ipAddressText.Location = new System.Drawing.Point(110, 17);
            this.ipAddressText.Name = "ipAddressText";
            this.ipAddressText.Size = new System.Drawing.Size(151, 20);
            this.ipAddressText.TabIndex = 1;
            this.errorProvider1.SetIconPadding(this.ipAddressText, 3);
            // 
            // staticOnlyRadioBtn
            // 
            this.staticOnlyRadioBtn.AutoSize = true;
            this.staticOnlyRadioBtn.Location = new System.Drawing.Point(6, 88);
            this.staticOnlyRadioBtn.Name = "staticOnlyRadioBtn";
            this.staticOnlyRadioBtn.Size = new System.Drawing.Size(74, 17);
            this.staticOnlyRadioBtn.TabIndex = 3;
            this.staticOnlyRadioBtn.Text = "Static only";
            this.staticOnlyRadioBtn.UseVisualStyleBackColor = true;
            this.staticOnlyRadioBtn.CheckedChanged += new System.EventHandler(this.DhcpSelect_CheckedChanged);
            // 
            // dhcpStaticRadioBtn
            // 
            this.dhcpStaticRadioBtn.AutoSize = true;
            this.dhcpStaticRadioBtn.Location = new System.Drawing.Point(6, 42);
            this.dhcpStaticRadioBtn.Name = "dhcpStaticRadioBtn";
            this.dhcpStaticRadioBtn.Size = new System.Drawing.Size(145, 17);
            this.dhcpStaticRadioBtn.TabIndex = 1;
            this.dhcpStaticRadioBtn.TabStop = true;
            this.dhcpStaticRadioBtn.Text = "DHCP with static fallback";
            this.dhcpStaticRadioBtn.UseVisualStyleBackColor = true;
            this.dhcpStaticRadioBtn.CheckedChanged += new System.EventHandler(this.DhcpSelect_CheckedChanged);
            // 
            // dhcpOnlyRadioButton
            // 
            this.dhcpOnlyRadioButton.AutoSize = true;
            this.dhcpOnlyRadioButton.Checked = true;
            this.dhcpOnlyRadioButton.Location = new System.Drawing.Point(6, 19);
            this.dhcpOnlyRadioButton.Name = "dhcpOnlyRadioButton";
            this.dhcpOnlyRadioButton.Size = new System.Drawing.Size(77, 17);
            this.dhcpOnlyRadioButton.TabIndex = 0;
            this.dhcpOnlyRadioButton.TabStop = true;
            this.dhcpOnlyRadioButton.Text = "DHCP only";
            this.dhcpOnlyRadioButton.UseVisualStyleBackColor = true;
            this.dhcpOnlyRadioButton.CheckedChanged += new System.EventHandler(this.DhcpSelect_CheckedChanged);
            // 
            // netSvcBox
            // 
            this.netSvcBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.netSvcBox.Controls.Add(this.ntpServerDelButton);
            this.netSvcBox.Controls.Add(this.ntpServerList);
            this.netSvcBox.Controls.Add(this.testButton);
            this.netSvcBox.Controls.Add(this.ntpServerAddButton);
            this.netSvcBox.Controls.Add(this.label6);
            this.netSvcBox.Controls.Add(this.ntpCheck);
            this.netSvcBox.Controls.Add(this.mDNSCheck);
            this.netSvcBox.Location = new System.Drawing.Point(326, 27);
            this.netSvcBox.Name = "netSvcBox";
            this.netSvcBox.Size = new System.Drawing.Size(173, 451);
            this.netSvcBox.TabIndex = 1;
            this.netSvcBox.TabStop = false;
            this.netSvcBox.Text = "Network service configuration";
            // 
            // ntpServerDelButton
            // 
            this.ntpServerDelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ntpServerDelButton.Enabled = false;
            this.ntpServerDelButton.Location = new System.Drawing.Point(111, 171);
            this.ntpServerDelButton.Name = "ntpServerDelButton";
            this.ntpServerDelButton.Size = new System.Drawing.Size(55, 23);
            this.ntpServerDelButton.TabIndex = 5;
            this.ntpServerDelButton.Text = "Remove";
            this.ntpServerDelButton.UseVisualStyleBackColor = true;
            this.ntpServerDelButton.Click += new System.EventHandler(this.ntpServerDelButton_Click);
            // 
            // ntpServerList
            // 
            this.ntpServerList.FormattingEnabled = true;
            this.ntpServerList.Location = new System.Drawing.Point(7, 83);
            this.ntpServerList.Name = "ntpServerList";
            this.ntpServerList.Size = new System.Drawing.Size(160, 82);
            this.ntpServerList.TabIndex = 3;
            this.ntpServerList.SelectedIndexChanged += new System.EventHandler(this.ntpServerList_SelectedIndexChanged);
            // 
            // ntpServerAddButton
            // 
            this.ntpServerAddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ntpServerAddButton.Location = new System.Drawing.Point(50, 171);
            this.ntpServerAddButton.Name = "ntpServerAddButton";
            this.ntpServerAddButton.Size = new System.Drawing.Size(55, 23);
            this.ntpServerAddButton.TabIndex = 4;
            this.ntpServerAddButton.Text = "Add";
            this.ntpServerAddButton.UseVisualStyleBackColor = true;
            this.ntpServerAddButton.Click += new System.EventHandler(this.ntpServerAddButton_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 67);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(69, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "NTP servers:";
            // 
            // ntpCheck
            // 
            this.ntpCheck.AutoSize = true;
            this.ntpCheck.Checked = true;
            this.ntpCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ntpCheck.Location = new System.Drawing.Point(7, 43);
            this.ntpCheck.Name = "ntpCheck";
            this.ntpCheck.Size = new System.Drawing.Size(159, 17);
            this.ntpCheck.TabIndex = 1;
            this.ntpCheck.Text = "Enable network time service";
            this.ntpCheck.UseVisualStyleBackColor = true;
            this.ntpCheck.CheckedChanged += new System.EventHandler(this.ntpServerCheck_CheckedChanged);
            // 
            // mDNSCheck
            // 
            this.mDNSCheck.AutoSize = true;
            this.mDNSCheck.Checked = true;
            this.mDNSCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mDNSCheck.Location = new System.Drawing.Point(7, 20);
            this.mDNSCheck.Name = "mDNSCheck";
            this.mDNSCheck.Size = new System.Drawing.Size(148, 17);
            this.mDNSCheck.TabIndex = 0;
            this.mDNSCheck.Text = "Enable network discovery";
            this.mDNSCheck.UseVisualStyleBackColor = true;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // testButton
            // 
            this.testButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.testButton.Location = new System.Drawing.Point(74, 354);
            this.testButton.Name = "testButton";
            this.testButton.Size = new System.Drawing.Size(50, 23);
            this.testButton.TabIndex = 5;
            this.testButton.Text = "Test";
            this.testButton.UseVisualStyleBackColor = true;
            this.testButton.Visible = false;
            this.testButton.Click += new System.EventHandler(this.testButton_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Network Configurations|*.netcfg|All files|*.*";
            this.openFileDialog1.RestoreDirectory = true;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "netcfg";
            this.saveFileDialog1.Filter = "Network Configurations|*.netcfg|All files|*.*";
            this.saveFileDialog1.RestoreDirectory = true;
            // 
            // dhcpIPv4LLRadioBtn
            // 
            this.dhcpIPv4LLRadioBtn.AutoSize = true;
            this.dhcpIPv4LLRadioBtn.Location = new System.Drawing.Point(6, 65);
            this.dhcpIPv4LLRadioBtn.Name = "dhcpIPv4LLRadioBtn";
            this.dhcpIPv4LLRadioBtn.Size = new System.Drawing.Size(154, 17);
            this.dhcpIPv4LLRadioBtn.TabIndex = 2;
            this.dhcpIPv4LLRadioBtn.TabStop = true;
            this.dhcpIPv4LLRadioBtn.Text = "DHCP with IPv4LL fallback";
            this.dhcpIPv4LLRadioBtn.UseVisualStyleBackColor = true;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(511, 24);
            this.menuStrip1.TabIndex = 7;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.toolStripSeparator,
            this.saveToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newToolStripMenuItem.Image")));
            this.newToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripMenuItem.Image")));
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.loadButton_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(149, 6);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripMenuItem.Image")));
            this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(63, 20);
            this.toolsToolStripMenuItem.Text = "&Package";
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.optionsToolStripMenuItem.Text = "&Create update package";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.createPackageButton_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.aboutToolStripMenuItem.Text = "&Licences...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // NetworkConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(511, 490);
            this.Controls.Add(this.netSvcBox);
            this.Controls.Add(this.netCfgBox);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "NetworkConfig";
            this.Text = "Network Configuration Tool";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.netCfgBox.ResumeLayout(false);
            this.netCfgBox.PerformLayout();
            this.staticNetCfgBox.ResumeLayout(false);
            this.staticNetCfgBox.PerformLayout();
            this.netSvcBox.ResumeLayout(false);
            this.netSvcBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		public NetworkConfig()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shared by three of the radio buttons. Whenever the checked button changes, the one
		/// losing its check raises this event, so the group is updated even when the IPv4LL button
		/// is the one selected.
		/// </summary>
		private void DhcpSelect_CheckedChanged(object sender, EventArgs e)
		{
			if(dhcpOnlyRadioButton.Checked || dhcpIPv4LLRadioBtn.Checked)
				staticNetCfgBox.Enabled = false;
			else
				staticNetCfgBox.Enabled = true;
		}

		/// <summary>
		/// Also called from New, so each step here must work on a form that has already been filled
		/// once.
		/// </summary>
		private void Form1_Load(object sender, EventArgs e)
		{
			// set default DHCP selection
			dhcpOnlyRadioButton.Focus();

			// Seeds servers only into an empty list, so a repeated call never appends a second
			// default set.
			if(ntpServerList.Items.Count == 0)
			{
				// add default NTP servers to list
				string cultureName = CultureInfo.CurrentCulture.Name;
				string country = null;
				// The country is the text after the first dash, so "en-GB" gives "GB". A neutral
				// culture such as "fr" has no dash and leaves country null, which falls to the
				// default case, as does "zh-Hans-CN", whose suffix "Hans-CN" matches no case.
				int p = cultureName.IndexOf('-');
				if(p >= 0)
				{
					country = cultureName.Substring(p + 1);
				}
				switch(country)
				{
					case "GB":
						ntpServerList.Items.Add("0.uk.pool.ntp.org");
						ntpServerList.Items.Add("1.uk.pool.ntp.org");
						ntpServerList.Items.Add("2.uk.pool.ntp.org");
						break;
					case "US":
						ntpServerList.Items.Add("0.us.pool.ntp.org");
						ntpServerList.Items.Add("1.us.pool.ntp.org");
						ntpServerList.Items.Add("2.us.pool.ntp.org");
						break;
					case "FR":
						ntpServerList.Items.Add("0.fr.pool.ntp.org");
						ntpServerList.Items.Add("1.fr.pool.ntp.org");
						ntpServerList.Items.Add("2.fr.pool.ntp.org");
						break;
					case "NO":
						ntpServerList.Items.Add("0.no.pool.ntp.org");
						ntpServerList.Items.Add("1.no.pool.ntp.org");
						ntpServerList.Items.Add("2.no.pool.ntp.org");
						break;
					default:
						ntpServerList.Items.Add("0.pool.ntp.org");
						ntpServerList.Items.Add("1.pool.ntp.org");
						ntpServerList.Items.Add("2.pool.ntp.org");
						break;
				}
			}

			// Runs after seeding so a default file replaces the seeded servers. PopulateForm
			// clears the list, so a file with no servers leaves it empty.
			LoadDefaultNetCfg();

			// resize route columns
			routesListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
		}

		/// <summary>
		/// Load the default network configuration (default.netcfg) from the
		/// user's documents folder if the file exists, otherwise from the
		/// application folder, and populate the form with its contents.
		/// </summary>
		private void LoadDefaultNetCfg()
		{
			FileInfo netCfg = new FileInfo( Path.Combine( Environment.GetFolderPath(Environment.SpecialFolder.Personal), "default.netcfg" ) );
			if(!netCfg.Exists)
			{
				netCfg = new FileInfo( Path.Combine( Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "default.netcfg" ) );
			}

			// if a valid file was found then deserialize and populate the form
			if(netCfg.Exists)
			{
				// Only InvalidOperationException from FromXml or PopulateForm is caught here, and
				// it leaves the seeded defaults in place. Other exception types, such as I/O
				// errors, are not caught in this method.
				using(Stream stream = netCfg.Open(FileMode.Open, FileAccess.Read))
				{
					// validate stream
					if(stream != null)
					{
						try
						{
							var config = CALDEZO.Packager.NetworkConfig.FromXml(stream);
							PopulateForm(config);
						}
						catch(InvalidOperationException)
						{
							// just return and use defaults
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// The list and both of its buttons follow the checkbox together; PopulateForm setting
		/// ntpCheck.Checked also lands here.
		/// </summary>
		private void ntpServerCheck_CheckedChanged(object sender, EventArgs e)
		{
			if(ntpCheck.Checked)
			{
				ntpServerList.Enabled = true;
				ntpServerAddButton.Enabled = true;
				ntpServerDelButton.Enabled = true;
			}
			else
			{
				ntpServerList.Enabled = false;
				ntpServerAddButton.Enabled = false;
				ntpServerDelButton.Enabled = false;
			}
		}

		/// <summary>
		/// Function to make sure the form is valid and build a CALDEZO.Packager.NetworkConfig object
		/// </summary>
		/// <returns></returns>
		private CALDEZO.Packager.NetworkConfig ValidateForm()
		{
			// Every field is checked even after an earlier failure, so all error icons appear at
			// once. Routes are the exception: checking stops at the first bad one. The config is
			// filled as checks pass, but it is thrown away when any check fails.
			CALDEZO.Packager.NetworkConfig config = new CALDEZO.Packager.NetworkConfig();
			// track overall validity
			bool formInvalid = false;

			// DHCP options
			if(!IsDhcpSelectValid())
			{
				// The icon anchors on the DHCP-only button, which stands for the whole group.
				errorProvider1.SetError(dhcpOnlyRadioButton, "Select one option");
				formInvalid = true;
			}
			else
			{
				// With exactly one mode checked, DHCP is false only for static-only, and IPv4ALL
				// is true only for the link-local mode.
				config.DHCP = dhcpOnlyRadioButton.Checked || dhcpStaticRadioBtn.Checked || dhcpIPv4LLRadioBtn.Checked;
				config.IPv4ALL = dhcpIPv4LLRadioBtn.Checked;
				errorProvider1.SetError(dhcpOnlyRadioButton, "");
			}

			// static config options
			if(dhcpStaticRadioBtn.Checked || staticOnlyRadioBtn.Checked)
			{
				// Static fields are read only in the two static-capable modes; in the other modes
				// IPAddress, Netmask, Broadcast, Gateway and Routes are never assigned here.
				if(!IsIPAddressValid())
				{
					errorProvider1.SetError(ipAddressText, "Invalid IP address");
					formInvalid = true;
				}
				else
				{
					// Parse cannot fail here because IsIPAddressValid already accepted the same
					// text through TryParse.
					config.IPAddress = IPAddress.Parse(ipAddressText.Text);
					errorProvider1.SetError(ipAddressText, "");
				}
				if(!IsNetmaskValid())
				{
					errorProvider1.SetError(maskText, "Invalid network mask");
					formInvalid = true;
				}
				else
				{
					config.Netmask = IPAddress.Parse(maskText.Text);
					errorProvider1.SetError(maskText, "");
				}
				if(!IsBroadcastValid())
				{
					errorProvider1.SetError(broadcastText, "Invalid broadcast address");
					formInvalid = true;
				}
				else
				{
					// An empty broadcast field passes validation and is stored as null.
					if(!String.IsNullOrEmpty(broadcastText.Text))
						config.Broadcast = IPAddress.Parse(broadcastText.Text);
					else
						config.Broadcast = null;
					errorProvider1.SetError(broadcastText, "");
				}
				if(!IsGatewayValid())
				{
					errorProvider1.SetError(gatewayText, "Invalid gateway address");
					formInvalid = true;
				}
				else
				{
					if(!String.IsNullOrEmpty(gatewayText.Text))
						config.Gateway = IPAddress.Parse(gatewayText.Text);
					else
						config.Gateway = null;
					errorProvider1.SetError(gatewayText, "");
				}
				// Cleared before the loop so an error from an earlier run disappears once every
				// route passes.
				errorProvider1.SetError(routesListView, "");
				List<StaticRoute> routes = new List<StaticRoute>();
				foreach(ListViewItem item in routesListView.Items)
				{
					if(IsRouteValid(item))
					{
						StaticRoute route = new StaticRoute();
						route.NetworkAddress = IPAddress.Parse(item.Text);
						route.NetworkMask = IPAddress.Parse(item.SubItems[1].Text);
						route.Gateway = IPAddress.Parse(item.SubItems[2].Text);
						routes.Add(route);
					}
					else
					{
						errorProvider1.SetError(routesListView, String.Format("Invalid route to {0}/{1}", item.Text, item.SubItems[1].Text));
						formInvalid = true;
						// we don't need to loop through more routes
						break;
					}
				}
				// An empty route list is stored as null rather than as an empty array;
				// PopulateForm treats null as having no routes.
				if(routes.Count > 0)
					config.Routes = routes.ToArray();
				else
					config.Routes = null;
			}
			else
			{
				// clear any errors when no static configuration is used
				errorProvider1.SetError(ipAddressText, "");
				errorProvider1.SetError(maskText, "");
				errorProvider1.SetError(broadcastText, "");
				errorProvider1.SetError(gatewayText, "");
				errorProvider1.SetError(routesListView, "");
			}

			// services
			config.mDNS = mDNSCheck.Checked;
			config.NTP = ntpCheck.Checked;
			// Servers are collected only while time service is on, so turning it off drops the
			// listed servers from the config.
			if(config.NTP)
			{
				// build list of NTP servers
				List<string> servers = new List<string>();
				foreach(object item in ntpServerList.Items)
				{
					servers.Add(item.ToString());
				}
				if(servers.Count > 0)
					config.NTPServers = servers.ToArray();
				else
					config.NTPServers = null;
			}
			else
			{
				config.NTPServers = null;
			}

			// Returns null only after every check has run, so callers see all error icons
			// together.
			if(formInvalid)
				return null;

			return config;
		}

		/// <summary>
		/// The mode is inferred from the data. DHCP with an IPAddress selects static fallback, even
		/// if IPv4ALL is set. DHCP without an address selects IPv4LL or DHCP-only from the IPv4ALL
		/// flag. No DHCP selects static-only. Checking a radio button fires
		/// DhcpSelect_CheckedChanged, which enables or disables the static group.
		/// </summary>
		public void PopulateForm(CALDEZO.Packager.NetworkConfig config)
		{
			if(config.DHCP && config.IPAddress != null)
				dhcpStaticRadioBtn.Checked = true;
			else if(config.DHCP)
			{
				if(config.IPv4ALL)
					dhcpIPv4LLRadioBtn.Checked = true;
				else
					dhcpOnlyRadioButton.Checked = true;
			}
			else
				staticOnlyRadioBtn.Checked = true;
			// A null source leaves the text box empty, so fields from an earlier load do not
			// survive.
			ipAddressText.Text = config.IPAddress != null ? config.IPAddress.ToString() : null;
			maskText.Text = config.Netmask != null ? config.Netmask.ToString() : null;
			broadcastText.Text = config.Broadcast != null ? config.Broadcast.ToString() : null;
			gatewayText.Text = config.Gateway != null ? config.Gateway.ToString() : null;
			// Cleared first so routes from an earlier config do not pile up.
			routesListView.Items.Clear();
			if(config.Routes != null)
			{
				foreach(StaticRoute item in config.Routes)
				{
					// Builds the row in the same column order that IsRouteValid reads: address,
					// mask, gateway.
					routesListView.Items.Add(new ListViewItem(new string[] {
						item.NetworkAddress.ToString(),
						item.NetworkMask.ToString(),
						item.Gateway.ToString()
					}));
				}
			}
			routesListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
			mDNSCheck.Checked = config.mDNS;
			ntpCheck.Checked = config.NTP;
			// The list is cleared unconditionally, so a config with NTPServers null ends with an
			// empty list.
			ntpServerList.Items.Clear();
			if(config.NTPServers != null)
			{
				foreach(string server in config.NTPServers)
				{
					ntpServerList.Items.Add(server);
				}
			}
		}

		private bool IsIPAddressValid()
		{
			return IsIP(ipAddressText.Text);
		}

		private bool IsNetmaskValid()
		{
			return IsMask(maskText.Text);
		}

		private bool IsBroadcastValid()
		{
			string addr = broadcastText.Text;

			if(String.IsNullOrEmpty(addr))
				return true;

			return IsIP(addr);
		}

		private bool IsGatewayValid()
		{
			string addr = gatewayText.Text;

			if(String.IsNullOrEmpty(addr))
				return true;

			return IsIP(addr);
		}

		private bool IsRouteValid(ListViewItem item)
		{
			if(item == null)
				return false;
			if(item.SubItems.Count != 3)
				return false;
			string addr = item.Text;
			string mask = item.SubItems[1].Text;
			string gateway = item.SubItems[2].Text;
			if(!IsIP(addr))
				return false;
			if(!IsMask(mask))
				return false;
			if(!IsIP(gateway))
				return false;
			return true;
		}

		public static bool IsIP(string ip)
		{
			IPAddress address;
			if(IPAddress.TryParse(ip, out address))
			{
				// only return true for IPv4 addresses
				return address.AddressFamily == AddressFamily.InterNetwork;
			}

			// ip is not valid
			return false;
		}

		public static bool IsMask(string mask)
		{
			IPAddress address;
			if(IPAddress.TryParse(mask, out address))
			{
				// only IPv4 masks are supported
				if(address.AddressFamily == AddressFamily.InterNetwork)
				{
					// check all bits (big-endian)
					bool mustBeZero = false;
					byte[] bytes = address.GetAddressBytes();
					// GetAddressBytes returns octets in written order, and idx runs from 7 down to
					// 0, so the bits are scanned left to right across the whole address.
					foreach(byte octet in bytes)
					{
						for(int idx = 7; idx >= 0; idx--)
						{
							// get the value of the single bit
							bool bitValue = ((octet & (1 << idx)) >> idx) == 1;

							// the first zero means that all other bits must be zero
							if(!mustBeZero && !bitValue)
								mustBeZero = true;
							// look for any 1 after a 0
							else
							{
								if(mustBeZero && bitValue)
									return false;
							}
						}
					}

					// not a problem found, mask must be good
					return true;
				}
			}

			// mask is not valid
			return false;
		}

		/// <summary>
		/// Counts the checked modes rather than trusting the radio group, so both "none checked"
		/// and "more than one checked" are reported as invalid.
		/// </summary>
		private bool IsDhcpSelectValid()
		{
			int selected = 0;

			if(staticOnlyRadioBtn.Checked)
				selected += 1;
			if(dhcpStaticRadioBtn.Checked)
				selected += 1;
			if(dhcpOnlyRadioButton.Checked)
				selected += 1;
			if(dhcpIPv4LLRadioBtn.Checked)
				selected += 1;

			if(selected == 1)
				return true;

			return false;
		}

		/// <summary>
		/// Shows the config text only when validation passes; otherwise the error icons are the
		/// only feedback.
		/// </summary>
		private void testButton_Click(object sender, EventArgs e)
		{
			CALDEZO.Packager.NetworkConfig config = ValidateForm();
			if(config != null)
				MessageBox.Show(config.ToString());
		}

		/// <summary>
		/// The name from the dialog is appended as given; duplicates are neither checked nor
		/// rejected here.
		/// </summary>
		private void ntpServerAddButton_Click(object sender, EventArgs e)
		{
			using(AddNTPServerDialog dialog = new AddNTPServerDialog())
			{
				DialogResult result = dialog.ShowDialog();
				if(result == DialogResult.OK)
				{
					ntpServerList.Items.Add(dialog.NTPServerName);
				}
			}
		}

		private void ntpServerList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(ntpServerList.SelectedItem != null)
				ntpServerDelButton.Enabled = true;
			else
				ntpServerDelButton.Enabled = false;
		}

		private void ntpServerDelButton_Click(object sender, EventArgs e)
		{
			if(ntpServerList.SelectedItem != null)
				ntpServerList.Items.Remove(ntpServerList.SelectedItem);
		}

		/// <summary>
		/// MultiSelect is off, so the count is 0 or 1, and Remove is enabled only while a row is
		/// selected.
		/// </summary>
		private void routesListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(routesListView.SelectedItems.Count == 1)
				routeDelButton.Enabled = true;
			else
				routeDelButton.Enabled = false;
		}

		private void routeDelButton_Click(object sender, EventArgs e)
		{
			if(routesListView.SelectedItems.Count == 1)
				routesListView.Items.Remove(routesListView.SelectedItems[0]);

			// Columns are resized after removal so their widths track the remaining rows.
			routesListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
		}

		/// <summary>
		/// Route text from the dialog is stored unchecked here; it is checked only when
		/// ValidateForm runs.
		/// </summary>
		private void routeAddButton_Click(object sender, EventArgs e)
		{
			using(AddRouteDialog dialog = new AddRouteDialog())
			{
				DialogResult result = dialog.ShowDialog();
				if(result == DialogResult.OK)
				{
					routesListView.Items.Add(new ListViewItem(new string[] {
						dialog.RouteAddr,
						dialog.RouteNetMask,
						dialog.RouteGateway
					}));
					routesListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
				}
			}
		}

		private void newToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// An empty DHCP configuration with both services clears the form, and Form1_Load then
			// adds the default NTP servers and the default file as at start.
			PopulateForm(new CALDEZO.Packager.NetworkConfig { DHCP = true, mDNS = true, NTP = true });
			// Clears every error icon left by an earlier validation, which PopulateForm does not
			// touch.
			errorProvider1.Clear();
			Form1_Load(sender, e);
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// A file FromXml rejects with InvalidOperationException leaves the form as it was, apart
		/// from anything PopulateForm had already set, and shows an error box.
		/// </summary>
		private void loadButton_Click(object sender, EventArgs e)
		{
			using(OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Network Configurations|*.netcfg|All files|*.*";
				DialogResult result = dialog.ShowDialog();
				if(result == DialogResult.OK)
				{
					using(Stream stream = dialog.OpenFile())
					{
						// validate stream
						if(stream != null)
						{
							try
							{
								var config = CALDEZO.Packager.NetworkConfig.FromXml(stream);
								PopulateForm(config);
							}
							catch(InvalidOperationException)
							{
								MessageBox.Show("Error whilst loading configuration:\nSelected file does not appear to be a valid network configuration.", "Error",
									MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
						else
						{
							MessageBox.Show("Error whilst loading configuration:\nCould not read from selected file.", "Error",
								MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Nothing is written unless ValidateForm returns a config, so an invalid form never
		/// reaches the file dialog.
		/// </summary>
		private void saveButton_Click(object sender, EventArgs e)
		{
			CALDEZO.Packager.NetworkConfig config = ValidateForm();
			if(config != null)
			{
				using(SaveFileDialog dialog = new SaveFileDialog())
				{
					dialog.Filter = "Network Configurations|*.netcfg|All files|*.*";
					dialog.DefaultExt = ".netcfg";
					DialogResult result = dialog.ShowDialog();
					if(result == DialogResult.OK)
					{
						// The stream from SaveFileDialog.OpenFile creates or truncates the chosen
						// file.
						using(Stream stream = dialog.OpenFile())
						{
							// validate stream
							if(stream != null)
							{
								// Disposing the writer flushes the text into the stream before the
								// outer using closes it.
								using(StreamWriter outputWriter = new StreamWriter(stream))
								{
									try
									{
										// Writes the text of config.ToString(); any exception
										// during the write is reported by the catch below.
										outputWriter.Write(config.ToString());
									}
									catch
									{
										MessageBox.Show("Error whilst saving configuration:\nCould not serialize config.", "Error",
											MessageBoxButtons.OK, MessageBoxIcon.Error);
									}
								}
							}
							else
							{
								MessageBox.Show("Error whilst saving configuration:\nCould not write to selected file.", "Error",
									MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Packaging uses the same validated config as Save, so an invalid form never produces a
		/// package.
		/// </summary>
		private void createPackageButton_Click(object sender, EventArgs e)
		{
			CALDEZO.Packager.NetworkConfig config = ValidateForm();
			if(config != null)
			{
				using(SaveFileDialog dialog = new SaveFileDialog())
				{
					dialog.Filter = "CALDEZO Packages|*.zbdpkg|All files|*.*";
					// The suggested name is "netcfg-" followed by a 14-digit local timestamp
					// (year, month, day, hour, minute, second) and the package extension.
					dialog.FileName = string.Format("netcfg-{0:yyyyMMddHHmmss}.zbdpkg", DateTime.Now);
					dialog.Title = "Create CALDEZO Package...";
					DialogResult result = dialog.ShowDialog();
					if(result == DialogResult.OK)
					{
						FileInfo packageFile = new FileInfo(dialog.FileName);
						PackageNetConfig(config, packageFile);
					}
				}
			}
		}

		/// <summary>
		/// Returns the packager whether or not a package was built.
		/// </summary>
		private static CALDEZO.Packager.NetworkPackager PackageNetConfig(CALDEZO.Packager.NetworkConfig config, FileInfo packageFile)
		{
			CALDEZO.Packager.NetworkPackager pkgr = new CALDEZO.Packager.NetworkPackager();

			// The signing key is not shipped with the program: whoever builds packages keeps it as
			// rsa-private.pem in their documents folder, and the packager reads it from there.
			pkgr.PrivateKey = new FileInfo( Path.Combine( Environment.GetFolderPath(Environment.SpecialFolder.Personal), "rsa-private.pem" ) );
			// Stops before Package when the key file is absent, showing the full path it looked
			// for.
			if(!pkgr.PrivateKey.Exists)
			{
				MessageBox.Show("Error whilst creating package:\nNo signing key at " + pkgr.PrivateKey.FullName + ".", "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return pkgr;
			}
			pkgr.Package(config, packageFile);

			return pkgr;
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Each click opens a new, non-modal Help window.
			Help helpView = new Help();
			helpView.Show();
		}
	}
}
