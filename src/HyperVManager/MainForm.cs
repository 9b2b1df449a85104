/*
 * Sets up the main window's virtual machine grid and the state it shares with the rest of the
 * partial class. CenterOnScreen fixes where the window first appears. StartRefreshTimer begins a
 * repeating five-second tick handled by OnRefreshTimerTick. BuildGridColumns fixes the grid's
 * column order: a checkbox, number, state, name, hardware, IP and extra text columns, then one
 * button column per action, with every cell click going to OnGridCellClickAsync. The fields below
 * hold the form's controls and shared values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Management.Automation;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using HyperVManager;

using Timer = System.Windows.Forms.Timer;



namespace HyperVManager
{
	public partial class MainForm : Form
    {
		private void CenterOnScreen()
		{
			// WinForms reads StartPosition only when the form is first shown, so this must run
			// before Show or ShowDialog to take effect.
			StartPosition = FormStartPosition.CenterScreen;
		}
		private void StartRefreshTimer()
		{
			// A System.Windows.Forms.Timer raises Tick on the UI thread, so OnRefreshTimerTick can
			// update controls directly without marshalling.
			refreshTimer = new Timer();
			refreshTimer.Tick += OnRefreshTimerTick;
			// The interval is in milliseconds, so 5000 gives one tick every five seconds once
			// Start runs.
			refreshTimer.Interval = 5000;
			refreshTimer.Start();
		}

		/// <summary>
		/// The add order below fixes each column's index, which the Visible lines at the end rely
		/// on. Inserting or moving an Add shifts every later index and hides the wrong columns.
		/// </summary>
		private void BuildGridColumns()
		{
			vmGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			// This is off so the grid shows only rows the code adds, with no blank entry row that
			// would be counted as a virtual machine.
			vmGrid.AllowUserToAddRows = false;
			vmGrid.ColumnHeadersHeight = 32;
			vmGrid.RowTemplate.Height = 32;
			// ReadOnly is false so users can tick rows; every other text column is display-only or
			// unstyled.
			DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn
			{
				Name = "ColumnSelect",
				HeaderText = "选择",
				Width = 50,
				ReadOnly = false
			};
			vmGrid.Columns.Add(dataGridViewCheckBoxColumn);
			DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			dataGridViewTextBoxColumn.Name = "ColumnNo";
			dataGridViewTextBoxColumn.HeaderText = "序号";
			dataGridViewTextBoxColumn.Width = 30;
			// ColumnHeader sizing overrides the grid-wide Fill mode for this column, so it is
			// widened to fit its header instead of sharing spare width.
			dataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
			dataGridViewTextBoxColumn.ReadOnly = true;
			vmGrid.Columns.Add(dataGridViewTextBoxColumn);
			// Styles set after Add still apply, because the grid holds this same column object.
			dataGridViewTextBoxColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridViewTextBoxColumn.HeaderCell.Style.WrapMode = DataGridViewTriState.False;
			vmGrid.Columns.Add("ColumnState", "状态");
			vmGrid.Columns.Add("ColumnVMName", "虚拟机名称");
			vmGrid.Columns.Add("ColumnCPU", "CPU");
			vmGrid.Columns.Add("ColumnMemory", "内存");
			vmGrid.Columns.Add("ColumnDisk", "磁盘");
			DataGridViewTextBoxColumn dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
			dataGridViewTextBoxColumn2.Name = "ColumnIP";
			dataGridViewTextBoxColumn2.HeaderText = "IP地址";
			dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
			vmGrid.Columns.Add(dataGridViewTextBoxColumn2);
			dataGridViewTextBoxColumn2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			vmGrid.Columns.Add("ColumnExtra1", "附加1");
			vmGrid.Columns.Add("ColumnExtra2", "附加2");
			vmGrid.Columns.Add("ColumnExtra3", "附加3");
			vmGrid.Columns.Add("ColumnExtra4", "附加4");
			vmGrid.Columns.Add("ColumnExtra5", "附加5");
			// The start button column is hidden from the outset. Action columns get no Name, so
			// code can locate them only by index or header text.
			DataGridViewButtonColumn dataGridViewButtonColumn = new DataGridViewButtonColumn
			{
				HeaderText = "启动",
				Text = "启动",
				Visible = false,
				UseColumnTextForButtonValue = true
			};
			dataGridViewButtonColumn.Width = 50;
			vmGrid.Columns.Add(dataGridViewButtonColumn);
			// AutoSizeMode None keeps this column at its 50-pixel width instead of letting Fill
			// stretch it with the text columns.
			DataGridViewButtonColumn dataGridViewButtonColumn2 = new DataGridViewButtonColumn
			{
				HeaderText = "停止",
				Text = "停止",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				UseColumnTextForButtonValue = true
			};
			dataGridViewButtonColumn2.Width = 50;
			vmGrid.Columns.Add(dataGridViewButtonColumn2);
			DataGridViewButtonColumn dataGridViewButtonColumn3 = new DataGridViewButtonColumn
			{
				HeaderText = "暂停",
				Text = "暂停",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				UseColumnTextForButtonValue = true
			};
			dataGridViewButtonColumn3.Width = 50;
			vmGrid.Columns.Add(dataGridViewButtonColumn3);
			DataGridViewButtonColumn dataGridViewButtonColumn4 = new DataGridViewButtonColumn
			{
				HeaderText = "重置",
				Text = "重置",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				UseColumnTextForButtonValue = true
			};
			dataGridViewButtonColumn4.Width = 50;
			vmGrid.Columns.Add(dataGridViewButtonColumn4);
			DataGridViewButtonColumn dataGridViewButtonColumn5 = new DataGridViewButtonColumn
			{
				HeaderText = "配置",
				Text = "配置",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				UseColumnTextForButtonValue = true
			};
			dataGridViewButtonColumn5.Width = 50;
			vmGrid.Columns.Add(dataGridViewButtonColumn5);
			DataGridViewButtonColumn dataGridViewButtonColumn6 = new DataGridViewButtonColumn
			{
				HeaderText = "迁/证",
				Text = "迁/证",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				UseColumnTextForButtonValue = true
			};
			dataGridViewButtonColumn6.Width = 50;
			vmGrid.Columns.Add(dataGridViewButtonColumn6);
			DataGridViewButtonColumn dataGridViewButtonColumn7 = new DataGridViewButtonColumn
			{
				HeaderText = "删除",
				Text = "删除",
				Width = 40,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				UseColumnTextForButtonValue = true
			};
			vmGrid.Columns.Add(dataGridViewButtonColumn7);
			// Indices count from zero in add order: 4, 5 and 6 are CPU, memory and disk, and 10 is
			// the third extra column, so these four stay hidden though they keep their cells.
			vmGrid.Columns[4].Visible = false;
			vmGrid.Columns[5].Visible = false;
			vmGrid.Columns[6].Visible = false;
			vmGrid.Columns[10].Visible = false;
			// CellContentClick fires for clicks on cell content, such as a button or checkbox, and
			// not on empty cell space.
			vmGrid.CellContentClick += OnGridCellClickAsync;
		}

		/// <summary>
		/// Created in StartRefreshTimer and read nowhere else in this class.
		/// </summary>
		private Timer refreshTimer;

		private Logger logger;

		public bool IsLoaded;

		public bool IsDirty;

		public string CurrentFilter;

		private Color AccentColor;

		private Random random;

		/// <summary>
		/// The attribute hides this field from debugger variable windows; it does not change how
		/// the field behaves at run time.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string cachedValue;

		private IContainer components;

		private System.Windows.Forms.Panel buttonPanel;

		private System.Windows.Forms.DataGridView vmGrid;

		private System.Windows.Forms.Panel browserPanel;

		private System.Windows.Forms.Label titleLabel;

		private System.Windows.Forms.Label statusLabel;

		private System.Windows.Forms.Button BtnReloadList;

		private System.Windows.Forms.TextBox logTextBox;

		private System.Windows.Forms.Button BtnDeleteVms;

		private System.Windows.Forms.Button BtnStartVms;

		private System.Windows.Forms.Button BtnCheckAll;

		private System.Windows.Forms.Button BtnExportVms;

		private System.Windows.Forms.Button BtnFirstBoot;

		private System.Windows.Forms.Button BtnImportCsv;

		private System.Windows.Forms.Button BtnCheckpoint;

		private System.Windows.Forms.Button BtnRefreshInBackground;

		private System.Windows.Forms.ToolTip hoverHints;

		private System.Windows.Forms.Button BtnInvertChecks;

		private System.Windows.Forms.Button BtnLoadConfig;

		private System.Windows.Forms.Button BtnRefreshList;

		private System.Windows.Forms.Panel gridPanel;

		private System.Windows.Forms.Panel logPanel;

		private System.Windows.Forms.WebBrowser previewBrowser;

		/// <summary>
		/// C# names are case-sensitive, so StatusLabel and statusLabel above are two separate label
		/// fields.
		/// </summary>
		private System.Windows.Forms.Label StatusLabel;

		private System.Windows.Forms.Button BtnStopVms;

		/// <summary>
		/// Static, so one value is shared by all MainForm instances.
		/// </summary>
		private static MainForm Instance;
	}
}
