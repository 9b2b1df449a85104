using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ProductActivation;

namespace HyperVManager
{
	public partial class MainForm : Form
	{
		public class PowerShellResult
		{
			public string Result { get; set; }

			public bool IsError { get; set; }
		}

		private static Random random2 = new Random();

		[AsyncStateMachine(typeof(RefreshTickHandler))]
		[DebuggerStepThrough]
		private void OnRefreshTimerTick(object sender, EventArgs e)
		{
			RefreshTickHandler stateMachine = new RefreshTickHandler();
			stateMachine.Form = this;
			stateMachine.sender = sender;
			stateMachine.Args = e;
			stateMachine.Builder = AsyncVoidMethodBuilder.Create();
			stateMachine.State = -1;
			stateMachine.Builder.Start(ref stateMachine);
		}

		internal static object LoadRegisteredGuid()
		{
			return ProductActivation.clsRDHReg.LoadRegGuid();
		}

		internal static object GetControlText(object control) => ((Control)control).Text;

		internal static object GetExceptionMessage(object exception) => ((Exception)exception).Message;

		internal static object GetNewLine()
		{
			return Environment.NewLine;
		}

		internal static object ConcatFourStrings(object first, object second, object third, object fourth)
		{
			return string.Concat((string)first, (string)second, (string)third, (string)fourth);
		}

		internal static void SetControlText(object control, object text) => ((Control)control).Text = (string)text;

		internal static AsyncTaskMethodBuilder CreateTaskBuilder()
		{
			return AsyncTaskMethodBuilder.Create();
		}

		internal static void SetTimerInterval(object timer, int interval) => ((System.Windows.Forms.Timer)timer).Interval = interval;

		internal static void AddTimerTick(object timer, object handler) => ((System.Windows.Forms.Timer)timer).Tick += (EventHandler)handler;

		internal static void StartTimer(object timer) => ((System.Windows.Forms.Timer)timer).Start();

		internal static void SetAutoSizeColumnsMode(object grid, DataGridViewAutoSizeColumnsMode mode) => ((DataGridView)grid).AutoSizeColumnsMode = mode;

		internal static void SetColumnHeadersHeight(object grid, int height) => ((DataGridView)grid).ColumnHeadersHeight = height;

		internal static object GetRowTemplate(object grid) => ((DataGridView)grid).RowTemplate;

		internal static void SetColumnHeaderText(object column, object text) => ((DataGridViewColumn)column).HeaderText = (string)text;

		internal static void SetColumnWidth(object column, int width) => ((DataGridViewColumn)column).Width = width;

		internal static void SetBandReadOnly(object band, bool readOnly) => ((DataGridViewBand)band).ReadOnly = readOnly;

		internal static object GetGridColumns(object grid) => ((DataGridView)grid).Columns;

		internal static void SetColumnName(object column, object name) => ((DataGridViewColumn)column).Name = (string)name;

		internal static void SetColumnAutoSizeMode(object column, DataGridViewAutoSizeColumnMode mode) => ((DataGridViewColumn)column).AutoSizeMode = mode;

		internal static int AddColumn(object columns, object column) => ((DataGridViewColumnCollection)columns).Add((DataGridViewColumn)column);

		internal static object GetBandDefaultCellStyle(object band) => ((DataGridViewBand)band).DefaultCellStyle;

		internal static void SetCellStyleAlignment(object style, DataGridViewContentAlignment alignment) => ((DataGridViewCellStyle)style).Alignment = alignment;

		internal static object GetColumnHeaderCell(object column) => ((DataGridViewColumn)column).HeaderCell;

		internal static object GetCellStyle(object cell) => ((DataGridViewCell)cell).Style;

		internal static int AddColumnByName(object columns, object name, object headerText) => ((DataGridViewColumnCollection)columns).Add((string)name, (string)headerText);

		internal static void SetButtonColumnText(object column, object text) => ((DataGridViewButtonColumn)column).Text = (string)text;

		internal static void SetBandVisible(object band, bool visible) => ((DataGridViewBand)band).Visible = visible;

		internal static void SetUseColumnTextForButton(object column, bool useText) => ((DataGridViewButtonColumn)column).UseColumnTextForButtonValue = useText;

		internal static object GetColumnAt(object columns, int index) => ((DataGridViewColumnCollection)columns)[index];

		internal static bool IsBlankText(object text)
		{
			return string.IsNullOrWhiteSpace((string)text);
		}

		internal static bool StartsWithText(object text, object prefix) => ((string)text).StartsWith((string)prefix);

		internal static object SplitByChars(object text, object separators) => ((string)text).Split((char[])separators);

		internal static bool NeedsInvoke(object control) => ((Control)control).InvokeRequired;

		internal static object InvokeDelegate(object control, object method) => ((Control)control).Invoke((Delegate)method);

		internal static object ConcatTwoStrings(object first, object second)
		{
			return string.Concat((string)first, (string)second);
		}

		internal static void AppendLogText(object textBox, object text) => ((TextBoxBase)textBox).AppendText((string)text);

		internal static bool TextContains(object text, object value) => ((string)text).Contains((string)value);

		internal static object TrimText(object text) => ((string)text).Trim();

		internal static bool TextEquals(object first, object second)
		{
			return (string)first == (string)second;
		}

		internal static Color GetGreenColor()
		{
			return Color.Green;
		}

		internal static Color GetOrangeColor()
		{
			return Color.Orange;
		}

		internal static Color GetGrayColor()
		{
			return Color.Gray;
		}

		internal static Color GetBlueColor()
		{
			return Color.Blue;
		}

		internal static Color GetMagentaColor()
		{
			return Color.Magenta;
		}

		internal static Color GetBlackColor()
		{
			return Color.Black;
		}

		internal static bool IsEmptyText(object text)
		{
			return string.IsNullOrEmpty((string)text);
		}

		internal static int LastIndexOfText(object text, object value) => ((string)text).LastIndexOf((string)value);

		internal static object SubstringText(object text, int start, int length) => ((string)text).Substring(start, length);

		internal static object SplitWithOptions(object text, object separators, StringSplitOptions options) => ((string)text).Split((char[])separators, options);

		internal static AddressFamily GetAddressFamily(object address) => ((IPAddress)address).AddressFamily;

		internal static object FormatThreeArgs(object format, object arg0, object arg1)
		{
			return string.Format((string)format, arg0, arg1);
		}

		internal static object GetScriptResult(object result) => ((PowerShellResult)result).Result;

		internal static object ReplaceText(object text, object oldValue, object newValue) => ((string)text).Replace((string)oldValue, (string)newValue);

		internal static long ParseLong(object text)
		{
			return long.Parse((string)text);
		}

		internal static object AppendToBuilder(object builder, object text) => ((StringBuilder)builder).Append((string)text);

		internal static bool MoveNextItem(object enumerator) => ((IEnumerator)enumerator).MoveNext();

		internal static void DisposeObject(object disposable) => ((IDisposable)disposable).Dispose();

		internal static AsyncVoidMethodBuilder CreateVoidBuilder()
		{
			return AsyncVoidMethodBuilder.Create();
		}

		internal static object ConcatThreeStrings(object first, object second, object third)
		{
			return string.Concat((string)first, (string)second, (string)third);
		}

		internal static object FormatWithArray(object format, object args)
		{
			return string.Format((string)format, (object[])args);
		}

		internal static object ConcatStringArray(object values)
		{
			return string.Concat((string[])values);
		}

		internal static byte ParseByte(object text)
		{
			return byte.Parse((string)text);
		}

		internal static object GetAddressBytes2(object address) => ((IPAddress)address).GetAddressBytes();

		internal static object CreatePowerShell()
		{
			return PowerShell.Create();
		}

		internal static object AddScript3(object shell, object script) => ((PowerShell)shell).AddScript((string)script);

		internal static int GetPSObjectCount(object results) => ((Collection<PSObject>)results).Count;

		internal static int NextRandom(object random, int minValue, int maxValue) => ((Random)random).Next(minValue, maxValue);

		internal static object SplitByStrings(object text, object separators, StringSplitOptions options) => ((string)text).Split((string[])separators, options);

		internal static int GetTextLength(object text) => ((string)text).Length;

		internal static void SetSelectionStart(object textBox, int start) => ((TextBoxBase)textBox).SelectionStart = start;

		internal static void ScrollTextToCaret(object textBox) => ((TextBoxBase)textBox).ScrollToCaret();

		internal static object GetEnumeratorCurrent(object enumerator) => ((IEnumerator)enumerator).Current;

		internal static object GetRowCells(object row) => ((DataGridViewRow)row).Cells;

		internal static Rectangle GetControlBounds(object control) => ((Control)control).Bounds;

		internal static int GetControlWidth(object control) => ((Control)control).Width;

		internal static void SetFormLocation(object form, Point location) => ((Form)form).Location = location;

		internal static int GetVmCount(object config) => ((VirtualMachineConfig)config).Count;

		internal static object GetVmName(object config) => ((VirtualMachineConfig)config).VMName;

		internal static object GetStoragePath(object config) => ((VirtualMachineConfig)config).StoragePath;

		internal static object CombinePath(object first, object second)
		{
			return Path.Combine((string)first, (string)second);
		}

		internal static bool DirectoryExists(object path)
		{
			return Directory.Exists((string)path);
		}

		internal static object CreateDirectory(object path)
		{
			return Directory.CreateDirectory((string)path);
		}

		internal static object GetTemplatePath(object config) => ((VirtualMachineConfig)config).TemplatePath;

		internal static void CopyFile(object source, object destination, bool overwrite)
		{
			File.Copy((string)source, (string)destination, overwrite);
		}

		internal static object GetSwitchName(object config) => ((VirtualMachineConfig)config).SwitchName;

		internal static bool GetEnableDynamicMemory(object config) => ((VirtualMachineConfig)config).EnableDynamicMemory;

		internal static bool GetEnableCheckpoint(object config) => ((VirtualMachineConfig)config).EnableCheckpoint;

		internal static long GetBandwidthMin(object config) => ((VirtualMachineConfig)config).BandwidthMin;

		internal static long GetBandwidthMax(object config) => ((VirtualMachineConfig)config).BandwidthMax;

		internal static object FormatFourArgs(object format, object arg0, object arg1, object arg2)
		{
			return string.Format((string)format, arg0, arg1, arg2);
		}

		internal static long GetDiskSizeInGB(object config) => ((VirtualMachineConfig)config).DiskSizeInGB;

		internal static bool GetScriptIsError(object result) => ((PowerShellResult)result).IsError;

		internal static object JoinStrings(object separator, object values)
		{
			return string.Join((string)separator, (string[])values);
		}

		internal static object InvokeWithArgs(object control, object method, object args) => ((Control)control).Invoke((Delegate)method, (object[])args);

		internal static int GetCellRowIndex(object args) => ((DataGridViewCellEventArgs)args).RowIndex;

		internal static int GetCellColumnIndex(object args) => ((DataGridViewCellEventArgs)args).ColumnIndex;

		internal static object GetGridRows(object grid) => ((DataGridView)grid).Rows;

		internal static object GetCellValue(object cell) => ((DataGridViewCell)cell).Value;

		internal static object StartProcess(object fileName, object arguments)
		{
			return Process.Start((string)fileName, (string)arguments);
		}

		internal static object GetEnumerator2(object items) => ((IEnumerable)items).GetEnumerator();

		internal static object GetCellByName(object cells, object columnName) => ((DataGridViewCellCollection)cells)[(string)columnName];

		internal static void SetCellValue(object cell, object value) => ((DataGridViewCell)cell).Value = value;

		internal static bool FileExists(object path)
		{
			return File.Exists((string)path);
		}

		internal static object GetStartupPath()
		{
			return Application.StartupPath;
		}

		internal static object GetEncoding(object name)
		{
			return Encoding.GetEncoding((string)name);
		}

		internal static object ReadAllTextWithEncoding(object path, object encoding)
		{
			return File.ReadAllText((string)path, (Encoding)encoding);
		}

		internal static Color GetRedColor()
		{
			return Color.Red;
		}

		internal static void SetControlBackColor(object control, Color color) => ((Control)control).BackColor = color;

		internal static void SetControlForeColor(object control, Color color) => ((Control)control).ForeColor = color;

		internal static object PostHttpRequest(object url, object data)
		{
			return SELDABEX.NetHelper.HttpPost((string)url, (string)data);
		}

		internal static int GetZcjxState(object status) => ((HostStatus)status).state;

		internal static object GetZcjxTs(object status) => ((HostStatus)status).Timestamp;

		internal static object GetZcjxDaoqi(object status) => ((HostStatus)status).Hostname;

		internal static object CreateNewChar(int N)
		{
			return ProductActivation.MainWindow.CreatNewChar(N);
		}

		internal static object ReadAllTextFile(object path)
		{
			return File.ReadAllText((string)path);
		}

		internal static bool TextNotEquals(object first, object second)
		{
			return (string)first != (string)second;
		}

		internal static object GetZcjxQt(object status) => ((HostStatus)status).Qualifier;

		internal static object GetRandomLetter()
		{
			return ProductActivation.ActivationForm.RandomLetter();
		}

		internal static object GetRandomDigit()
		{
			return ProductActivation.ActivationForm.RandomDigit();
		}

		internal static char ToChar(int value)
		{
			return Convert.ToChar(value);
		}

		internal static DialogResult ShowMessage(object text)
		{
			return MessageBox.Show((string)text);
		}

		internal static int GetRowCount(object rows) => ((DataGridViewRowCollection)rows).Count;

		internal static Size GetClientSize(object form) => ((Form)form).ClientSize;

		internal static DateTime GetStartTime()
		{
			return SELDABEX.AppGlobals.StartTime;
		}

		internal static int GetWidthOf(object control) => ((Control)control).Width;

		internal static DialogResult ShowFormDialog(object form) => ((Form)form).ShowDialog();

		internal static void DisposeForm(object form, bool disposing) => ((MainForm)form).Dispose(disposing);

		internal static void SuspendControlLayout(object control) => ((Control)control).SuspendLayout();

		internal static void BeginInitialize(object component) => ((System.ComponentModel.ISupportInitialize)component).BeginInit();

		internal static void SuspendGridLayout(object control) => ((Control)control).SuspendLayout();

		internal static void AddControlTo(object controls, object control) => ((Control.ControlCollection)controls).Add((Control)control);

		internal static object GetControls(object control) => ((Control)control).Controls;

		internal static void SetControlLocation(object control, Point location) => ((Control)control).Location = location;

		internal static void SetControlName(object control, object name) => ((Control)control).Name = (string)name;

		internal static void SetControlSize(object control, Size size) => ((Control)control).Size = size;

		internal static void SetControlTabIndex(object control, int tabIndex) => ((Control)control).TabIndex = tabIndex;

		internal static void SetUseVisualStyleBackColor(object button, bool useVisualStyle) => ((ButtonBase)button).UseVisualStyleBackColor = useVisualStyle;

		internal static void SetControlAutoSize(object control, bool autoSize) => ((Control)control).AutoSize = autoSize;

		internal static void SetControlFont(object control, object font) => ((Control)control).Font = (Font)font;

		internal static void AddControlClick(object control, object handler) => ((Control)control).Click += (EventHandler)handler;

		internal static void SetControlVisible(object control, bool visible) => ((Control)control).Visible = visible;

		internal static Color GetControlTextColor()
		{
			return SystemColors.ControlText;
		}

		internal static void SetAllowUserToAddRows(object grid, bool allow) => ((DataGridView)grid).AllowUserToAddRows = allow;

		internal static void SetAllowUserToOrderColumns(object grid, bool allow) => ((DataGridView)grid).AllowUserToOrderColumns = allow;

		internal static Color GetButtonHighlightColor()
		{
			return SystemColors.ButtonHighlight;
		}

		internal static void SetGridBackgroundColor(object grid, Color color) => ((DataGridView)grid).BackgroundColor = color;

		internal static void SetGridBorderStyle(object grid, BorderStyle style) => ((DataGridView)grid).BorderStyle = style;

		internal static void SetControlDock(object control, DockStyle dock) => ((Control)control).Dock = dock;

		internal static void SetGridMultiSelect(object grid, bool multiSelect) => ((DataGridView)grid).MultiSelect = multiSelect;

		internal static void SetGridSelectionMode(object grid, DataGridViewSelectionMode mode) => ((DataGridView)grid).SelectionMode = mode;

		internal static void SetGridShowEditingIcon(object grid, bool show) => ((DataGridView)grid).ShowEditingIcon = show;

		internal static void AddCellContentClick(object grid, object handler) => ((DataGridView)grid).CellContentClick += (DataGridViewCellEventHandler)handler;

		internal static void AddCellDoubleClick(object grid, object handler) => ((DataGridView)grid).CellDoubleClick += (DataGridViewCellEventHandler)handler;

		internal static void AddColumnHeaderMouseClick(object grid, object handler) => ((DataGridView)grid).ColumnHeaderMouseClick += (DataGridViewCellMouseEventHandler)handler;

		internal static void AddGridSorted(object grid, object handler) => ((DataGridView)grid).Sorted += (EventHandler)handler;

		internal static void AddControlResize(object control, object handler) => ((Control)control).Resize += (EventHandler)handler;

		internal static void SetControlMinimumSize(object control, Size size) => ((Control)control).MinimumSize = size;

		internal static void SetScrollBarsEnabled(object browser, bool enabled) => ((WebBrowser)browser).ScrollBarsEnabled = enabled;

		internal static void SetTextMultiline(object textBox, bool multiline) => ((TextBoxBase)textBox).Multiline = multiline;

		internal static void SetTextScrollBars(object textBox, ScrollBars scrollBars) => ((TextBox)textBox).ScrollBars = scrollBars;

		internal static void AddControlTextChanged(object control, object handler) => ((Control)control).TextChanged += (EventHandler)handler;

		internal static void SetAutoScaleDimensions(object container, SizeF dimensions) => ((ContainerControl)container).AutoScaleDimensions = dimensions;

		internal static void SetAutoScaleMode(object container, AutoScaleMode mode) => ((ContainerControl)container).AutoScaleMode = mode;

		internal static void SetFormClientSize(object form, Size size) => ((Form)form).ClientSize = size;

		internal static object GetControlsOf(object control) => ((Control)control).Controls;

		internal static object GetResourceObject(object resources, object name) => ((System.Resources.ResourceManager)resources).GetObject((string)name);

		internal static void SetFormIcon(object form, object icon) => ((Form)form).Icon = (Icon)icon;

		internal static void SetFormName(object control, object name) => ((Control)control).Name = (string)name;

		internal static void AddFormLoad(object form, object handler) => ((Form)form).Load += (EventHandler)handler;

		internal static void PerformControlLayout(object control) => ((Control)control).PerformLayout();

		internal static void EndInitialize(object component) => ((System.ComponentModel.ISupportInitialize)component).EndInit();

		internal static void ResumeControlLayout(object control, bool performLayout) => ((Control)control).ResumeLayout(performLayout);

		private sealed partial class RefreshTickHandler : IAsyncStateMachine
		{
			public int State;

			public AsyncVoidMethodBuilder Builder;

			public object sender;

			public EventArgs Args;

			public MainForm Form;

			private TaskAwaiter Awaiter;
		}
	}
}
