/*
 * Runs a system-tray icon whose context menu offers status, device info, capture, key rotation,
 * configuration, restart and About actions. The constructor creates the NotifyIcon and an empty
 * menu. Display must be called next: it fills the menu, wires each item to its handler and shows
 * the icon. Several handlers set a shared public bool while their dialog is open, so repeat clicks
 * are ignored until it closes. Status_Click reads a status string from native memory and picks a
 * heading from the GlobalStatus codes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VELLENO.WIN._002.Properties;

namespace VELLENO.WIN._002;

internal class ProcessIcon : IDisposable
{
	public NotifyIcon icon;

	public ContextMenuStrip menu;

	/// <summary>
	/// Reused for every item built in Display, so afterwards it refers only to the last one,
	/// "About".
	/// </summary>
	private ToolStripMenuItem item;

	private ToolStripSeparator sep;

	/// <summary>
	/// Set true while the About dialog is open and false after it closes; no handler here checks it
	/// before opening.
	/// </summary>
	public bool isAboutLoaded;

	public bool status_click;

	public bool RestartLoad;

	public bool ExitLoad;

	public bool captureclick;

	public bool deviceinfoclick;

	public bool keyrotationclick;

	public ProcessIcon()
	{
		icon = new NotifyIcon();
		menu = new ContextMenuStrip();
		// The menu starts empty and Display only appends, so calling Display twice would list
		// every entry twice.
		menu.Items.Clear();
	}

	/// <summary>
	/// Adds seven entries, each followed by a separator, so the menu also ends with a separator.
	/// The menu is attached to the icon before the icon is made visible.
	/// </summary>
	public void Display()
	{
		item = new ToolStripMenuItem();
		item.Text = "RD Service Status";
		item.Click += Status_Click;
		item.Image = Resources.rd_status;
		menu.Items.Add(item);
		sep = new ToolStripSeparator();
		menu.Items.Add(sep);
		item = new ToolStripMenuItem();
		item.Text = "Device Info";
		item.Click += DeviceInfo_Click;
		item.Image = Resources.info__1_;
		menu.Items.Add(item);
		sep = new ToolStripSeparator();
		menu.Items.Add(sep);
		item = new ToolStripMenuItem();
		item.Text = "Capture";
		item.Click += Capture_Click;
		item.Image = Resources.Capture2;
		menu.Items.Add(item);
		sep = new ToolStripSeparator();
		menu.Items.Add(sep);
		item = new ToolStripMenuItem();
		item.Text = "Key Rotation";
		item.Click += KeyRotation_Click;
		item.Image = Resources.status;
		menu.Items.Add(item);
		sep = new ToolStripSeparator();
		menu.Items.Add(sep);
		item = new ToolStripMenuItem();
		item.Text = "Configure RD Service";
		item.Click += ConfigureRD_Click;
		item.Image = Resources.settingicon;
		menu.Items.Add(item);
		sep = new ToolStripSeparator();
		menu.Items.Add(sep);
		item = new ToolStripMenuItem();
		item.Text = "RD Service Restart";
		item.Click += Restart_Click;
		item.Image = Resources.Restart;
		menu.Items.Add(item);
		sep = new ToolStripSeparator();
		menu.Items.Add(sep);
		item = new ToolStripMenuItem();
		item.Text = "About";
		item.Click += About_Click;
		item.Image = Resources.About;
		menu.Items.Add(item);
		sep = new ToolStripSeparator();
		menu.Items.Add(sep);
		menu.Refresh();
		menu.Update();
		icon.Icon = Resources.ixveren;
		icon.Text = "Ixveren RD Service For ARATEK A600";
		icon.ContextMenuStrip = menu;
		icon.Visible = true;
	}

	/// <summary>
	/// Disposes the last menu item created in Display, the menu with its items, and the tray icon.
	/// </summary>
	public void Dispose()
	{
		// Only the last item is disposed directly; the others are disposed along with the menu
		// that owns them.
		item.Dispose();
		menu.Dispose();
		icon.Dispose();
	}

	private void Exit_Click(object sender, EventArgs e)
	{
		// Guard flag: while this confirmation box is open, another click on the same handler does
		// nothing.
		if (!ExitLoad)
		{
			ExitLoad = true;
			string text = "Do you want to Exit the RD Service?";
			string caption = "Ixveren RD Service";
			MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
			if (MessageBox.Show(text, caption, buttons, MessageBoxIcon.Exclamation) == DialogResult.OK)
			{
				// Environment.Exit ends the process at once, so the reset below only runs when the
				// user picks Cancel.
				Environment.Exit(Environment.ExitCode);
			}
			ExitLoad = false;
		}
	}

	private void Restart_Click(object sender, EventArgs e)
	{
		if (!RestartLoad)
		{
			RestartLoad = true;
			string text = "Do you want to Restart the RD Service?";
			string caption = "Ixveren RD Service";
			MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
			if (MessageBox.Show(text, caption, buttons, MessageBoxIcon.Exclamation) == DialogResult.OK)
			{
				// Confirming ends the process through Environment.Exit, the same call Exit_Click
				// uses.
				Environment.Exit(Environment.ExitCode);
			}
			RestartLoad = false;
		}
	}

	private void About_Click(object sender, EventArgs e)
	{
		// The open forms are copied into a list first. Disposing a form removes it from
		// Application.OpenForms, and changing that collection during a foreach would throw.
		List<Form> list = new List<Form>();
		foreach (Form form in Application.OpenForms)
		{
			list.Add(form);
		}
		foreach (Form form in list)
		{
			if (form.Name == "AboutBox")
			{
				form.Dispose();
			}
		}
		// Set before the modal dialog and cleared after ShowDialog returns. The using declaration
		// disposes the box when the method ends.
		isAboutLoaded = true;
		using AboutBox aboutBox = new AboutBox();
		// The version text comes from ConfigRead and is written into the dialog's label3 before it
		// is shown.
		string text = ConfigRead.ReadConfigVersion();
		aboutBox.label3.Text = "Version: " + text;
		aboutBox.ShowDialog();
		isAboutLoaded = false;
	}

	private void DeviceInfo_Click(object sender, EventArgs e)
	{
		if (!deviceinfoclick)
		{
			deviceinfoclick = true;
			using DeviceInfo deviceInfo = new DeviceInfo();
			deviceInfo.ShowDialog();
			deviceinfoclick = false;
		}
	}

	private void Capture_Click(object sender, EventArgs e)
	{
		if (!captureclick)
		{
			captureclick = true;
			string text = "Please Click OK For Capture?";
			string caption = "Ixveren RD Service";
			MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
			if (MessageBox.Show(text, caption, buttons, MessageBoxIcon.Exclamation) == DialogResult.OK)
			{
				using Capture capture = new Capture();
				capture.ShowDialog();
			}
			captureclick = false;
		}
	}

	private void KeyRotation_Click(object sender, EventArgs e)
	{
		if (!keyrotationclick)
		{
			keyrotationclick = true;
			string text = "Do You want to do Key Rotation?";
			string caption = "Ixveren RD Service";
			MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
			DialogResult dialogResult = MessageBox.Show(text, caption, buttons, MessageBoxIcon.Exclamation);
			if (dialogResult == DialogResult.OK)
			{
				// init is called before delete_Keystoreaccesstime, and then the process exits.
				RDSManager rdsManager = new RDSManager();
				rdsManager.init();
				rdsManager.delete_Keystoreaccesstime();
				Environment.Exit(Environment.ExitCode);
				keyrotationclick = false;
			}
			else if (dialogResult == DialogResult.Cancel)
			{
				// Only Cancel clears the flag here. Closing the box with its close button also
				// returns Cancel for OKCancel buttons.
				keyrotationclick = false;
			}
		}
	}

	private void ConfigureRD_Click(object sender, EventArgs e)
	{
		// Same copy-then-dispose pass as in About_Click, so at most one configuresetting form
		// exists when Showconfigure opens a new one.
		List<Form> list = new List<Form>();
		foreach (Form form in Application.OpenForms)
		{
			list.Add(form);
		}
		foreach (Form form in list)
		{
			if (form.Name == "configuresetting")
			{
				form.Dispose();
			}
		}
		configuresetting.Showconfigure();
	}

	private void Status_Click(object sender, EventArgs e)
	{
		// Closes any existing mymessageBox first, so each click shows a single fresh status box.
		List<Form> list = new List<Form>();
		foreach (Form form in Application.OpenForms)
		{
			list.Add(form);
		}
		foreach (Form form in list)
		{
			if (form.Name == "mymessageBox")
			{
				form.Dispose();
			}
		}
		string text = string.Empty;
		// A 256-byte unmanaged buffer is filled by the native call and read up to its first null
		// byte as an ANSI string. Any exception is swallowed, which leaves text empty. The finally
		// block frees the buffer on every path.
		IntPtr statusPtr = Marshal.AllocHGlobal(256);
		try
		{
			Helper.Get_Last_RDservice_Status(statusPtr);
			text = Marshal.PtrToStringAnsi(statusPtr);
		}
		catch (Exception)
		{
		}
		finally
		{
			Marshal.FreeHGlobal(statusPtr);
		}
		// app_Status is tested first, and error_code is consulted only when app_Status is not 2
		// through 9. For example, app_Status 8 with error_code -1 shows "Ixveren RD Service Is
		// Running". If no code matches, nothing is shown.
		if (GlobalStatus.app_Status == 2)
		{
			mymessageBox.ShowBox("KeyRotation Success", text);
		}
		else if (GlobalStatus.app_Status == 3)
		{
			mymessageBox.ShowBox("KeyRotation Retry Success", text);
		}
		else if (GlobalStatus.app_Status == 4)
		{
			mymessageBox.ShowBox("Software Update Success", text);
		}
		else if (GlobalStatus.app_Status == 5)
		{
			mymessageBox.ShowBox("Software Update Retry Success", text);
		}
		else if (GlobalStatus.app_Status == 6)
		{
			mymessageBox.ShowBox("UIDAI_CERT_UPDATE Success", text);
		}
		else if (GlobalStatus.app_Status == 7)
		{
			mymessageBox.ShowBox("UIDAI_CERT_UPDATE Retry Success", text);
		}
		else if (GlobalStatus.app_Status == 8)
		{
			mymessageBox.ShowBox("Ixveren RD Service Is Running", text);
		}
		else if (GlobalStatus.app_Status == 9)
		{
			mymessageBox.ShowBox("Unknown Action From MC server", text);
		}
		else if (GlobalStatus.error_code == -1)
		{
			mymessageBox.ShowBox("Device is Not Connected", text);
		}
		else if (GlobalStatus.error_code == -2)
		{
			mymessageBox.ShowBox("Start RD Service Failed", text);
		}
		else if (GlobalStatus.error_code == -3)
		{
			mymessageBox.ShowBox("Initialize Process Failed", text);
		}
		else if (GlobalStatus.error_code == -4)
		{
			mymessageBox.ShowBox("Start RD Service Failed", text);
		}
		else if (GlobalStatus.error_code == -5)
		{
			// This branch uses the standard MessageBox, where the second argument is the caption,
			// so the native status text appears as the title.
			MessageBox.Show("Please DO Software Update", text);
		}
		else if (GlobalStatus.error_code == -6)
		{
			mymessageBox.ShowBox("Init Failed", text);
		}
		else if (GlobalStatus.error_code == -7)
		{
			mymessageBox.ShowBox("Init Retry", text);
		}
		else if (GlobalStatus.error_code == -8)
		{
			mymessageBox.ShowBox("Please update the system time \nwait for few minutes...", text);
		}
		else if (GlobalStatus.error_code == -9)
		{
			mymessageBox.ShowBox("KeyRotation Failed", text);
		}
		else if (GlobalStatus.error_code == -10)
		{
			mymessageBox.ShowBox("KEY_ROTATION_RETRY Failed", text);
		}
		else if (GlobalStatus.error_code == -11)
		{
			mymessageBox.ShowBox("SOFTWARE_UPDATE Failed", text);
		}
		else if (GlobalStatus.error_code == -12)
		{
			mymessageBox.ShowBox("SOFTWARE_UPDATE_RETRY Failed", text);
		}
		else if (GlobalStatus.error_code == -13)
		{
			mymessageBox.ShowBox("UIDAI_CERT_UPDATE Failed", text);
		}
		else if (GlobalStatus.error_code == -14)
		{
			mymessageBox.ShowBox("UIDAI_CERT_UPDATE_RETRY Failed", text);
		}
		else if (GlobalStatus.error_code == -15)
		{
			mymessageBox.ShowBox("Please do software Update", text);
		}
		else if (GlobalStatus.error_code == -16)
		{
			mymessageBox.ShowBox("DEVICE_NOT_REGISTERED", text);
		}
		else if (GlobalStatus.error_code == -17)
		{
			mymessageBox.ShowBox("DEVICE is Removed", text);
		}
		else if (GlobalStatus.error_code == -18)
		{
			mymessageBox.ShowBox("Device Attach Failed", text);
		}
		else if (GlobalStatus.error_code == -19)
		{
			mymessageBox.ShowBox("Device Attach Failed", text);
		}
		else if (GlobalStatus.error_code == -20)
		{
			// Here the native status text is ignored, and a fixed hint about the scanner and its
			// drivers is shown instead.
			mymessageBox.ShowBox("Device is not attached ", "Make sure the FP scanner Device is connected \nand Device Drivers are installed correctly");
		}
	}
}
