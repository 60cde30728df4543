using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using LogLib;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using TranscrAddin.Logic;
using TranscrAddin.Properties;
using Application = Microsoft.Office.Interop.Word.Application;
using log4net;
using Extensibility;
using IRibbonExtensibility = Microsoft.Office.Core.IRibbonExtensibility;
using IRibbonUI = Microsoft.Office.Core.IRibbonUI;

using System.Drawing;

namespace TranscrAddin
{
	#region Read me for Add-in installation and setup information.
	// When run, the Add-in wizard prepared the registry for the Add-in.
	// At a later time, if the Add-in becomes unavailable for reasons such as:
	//   1) You moved this project to a computer other than which is was originally created on.
	//   2) You chose 'Yes' when presented with a message asking if you wish to remove the Add-in.
	//   3) Registry corruption.
	// you will need to re-register the Add-in by building the TranscriberAddinSetup project, 
	// right click the project in the Solution Explorer, then choose install.
	#endregion

	/// <summary>
	///   The object for implementing an Add-in.
	/// </summary>
	[Guid("0860977B-9169-4059-BC14-5FE0DB2DE80C"), ProgId("TranscrAddin.Connect")]
	[ComVisible(true)]
	public class Connect : IDTExtensibility2, IRibbonExtensibility, ITranscriberWordAddin
	{
		/// <summary>
		///  defined when the Add-in is connected.  
		/// </summary>
		private object addInInstance;

		// -----------------DLL imports -----------------------------------

		[DllImport("Kernel32.dll")]
		public static extern bool SetDllDirectory(String path);

		// -----------------/DLL imports -----------------------------------

		public static String AssemblyDirectory
		{
			// CodeBase is a file URI; it is unescaped so paths with spaces or non-ASCII characters
			// resolve to the real folder.
			get
			{
				var codebase = Assembly.GetExecutingAssembly().CodeBase;
				var uri = new UriBuilder(codebase);
				var path = Uri.UnescapeDataString(uri.Path);
				return Path.GetDirectoryName(path);
			}
		}

		public TranscriberLogic TranscriberLogic;

		/// <summary>
		/// Implements the constructor for the Add-in object.
		/// Place your initialization code within this method.
		/// </summary>
		public Connect()
		{
		    try
			{
				// Logging is set up first so failures in the rest of the constructor can be
				// logged.
				LogLib.Logger.ConfigureFromFile("TranscriberAddin.log4net");

				var a = Assembly.GetExecutingAssembly();

                LogLib.Logger.GetLogger().Info(@"Transcriber starting: " + a.Location + @". Application ProductVersion=" + System.Windows.Forms.Application.ProductVersion + @". AssemblyVersion=" + a.GetName().Version + @". FileVersion=" + FileVersionInfo.GetVersionInfo(a.Location).FileVersion + @". RuntimeVersion=" + a.ImageRuntimeVersion);

				// Adds the add-in folder to the native DLL search path so native libraries beside
				// the assembly load regardless of the host's working directory.
				SetDllDirectory(AssemblyDirectory);

				TranscriberLogic = new TranscriberLogic(this);
			}
			catch (Exception ex)
			{
				// On failure TranscriberLogic stays null, and later callbacks that use it will
				// throw.
				System.Diagnostics.Trace.WriteLine(ex.Message + " Connect() error");
				MessageBox.Show(string.Format(Resources.ConnectError, ex.Message),
						ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#region Implementation of IDTExtensibility2

		/// <summary>
		///		Implements the OnConnection method of the IDTExtensibility2 interface.
		///		Receives notification that the Add-in is being loaded.
		/// </summary>
		/// <param term='application'>
		///		Root object of the host application.
		/// </param>
		/// <param term='connectMode'>
		///		Describes how the Add-in is being loaded.
		/// </param>
		/// <param term='addInInst'>
		///		Object representing this Add-in.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			try
			{
				TranscriberLogic.Logger.Info("OnConnection. connectMode is " + connectMode);
				ThisApplication = (Application) application;
				TranscriberLogic.Logger.Info("Word version is " + ThisApplication.Version);

				addInInstance = addInInst;

				// At ext_cm_Startup the host is not fully loaded, so initialization waits for
				// OnStartupComplete; when loaded later, OnStartupComplete is not raised and
				// initialization runs here.
				if (connectMode == ext_ConnectMode.ext_cm_Startup)
				{
					Trace.WriteLine("Transcriber OnConnection");
					// The Add-in is being loaded on start from the register
					TranscriberLogic.Logger.DebugFormat("threadId={0}", Thread.CurrentThread.ManagedThreadId);
					// this code will be called before application start up is complete some initialization may fail use OnStartupComplete event to avoid it
				}
				else if (connectMode == ext_ConnectMode.ext_cm_AfterStartup)
				{
					// the Add-in is being loaded when the host application is already loaded
					// The Add-In is being loaded by the user at run time
					TranscriberLogic.OnApplicationStartupComplete();
                    TranscriberLogic.Logger.DebugFormat("threadId={0}", Thread.CurrentThread.ManagedThreadId);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message + " TranscrAddin OnConnection error");
				MessageBox.Show(string.Format(Resources.OnConnectionError, ex.Message),
						ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		///		Implements the OnDisconnection method of the IDTExtensibility2 interface.
		///		Receives notification that the Add-in is being unloaded.
		/// </summary>
		/// <param term='disconnectMode'>
		///		Describes how the Add-in is being unloaded.
		/// </param>
		/// <param term='custom'>
		///		Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
		    TranscriberLogic.Logger.Info("____________________________________________");
		}

		/// <summary>
		///		Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
		///		Receives notification when the collection of Add-ins has changed.
		/// </summary>
		/// <param term='custom'>
		///		Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />		
        public void OnAddInsUpdate(ref Array custom)
		{
		}

		/// <summary>
		///		Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		///		Receives notification that the host application has completed loading.
		/// </summary>
		/// <param term='custom'>
		///		Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref Array custom)
		{
            TranscriberLogic.Logger.Info("OnStartupComplete");
			TranscriberLogic.OnApplicationStartupComplete();
		}

		/// <summary>
		///		Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		///		Receives notification that the host application is being unloaded.
		///		close or unload addin or unload word
		/// </summary>
		/// <param term='custom'>
		///		Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
        public void OnBeginShutdown(ref Array custom)
		{
			TranscriberLogic.Logger.Info("OnBeginShutdown");
			TranscriberLogic.OnApplicationBeginShutdown();
		}

		#endregion

		#region Implementation of IRibbonExtensibility

		/// <summary>
		/// Office calls this once to get the ribbon XML, taken from the embedded resource ending in
		/// "Ribbon.xml".
		/// </summary>
		public string GetCustomUI(string RibbonID)
		{
            TranscriberLogic.Logger.Info("Ribbon GetCustomUI: " + RibbonID);
			return GetResource("Ribbon.xml");
		}

		/// <summary>
		/// Matches by suffix because manifest names carry the namespace prefix; returns null if
		/// nothing matches.
		/// </summary>
		private string GetResource(string resourceName)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			string[] resNames = asm.GetManifestResourceNames();
			foreach(string name in resNames)
			{
				if (name.EndsWith(resourceName))
				{
					TextReader tr = new StreamReader(asm.GetManifestResourceStream(name));
					string resource = tr.ReadToEnd();
					tr.Close();
					return resource;
				}
			}
			return null;
		}

		public IRibbonUI RibbonUI { get; set; }

		public void OnRibbonLoad(IRibbonUI ribbonUI)
		{
			TranscriberLogic.Logger.Info("Ribbon loaded " + ribbonUI.ToString());
			RibbonUI = ribbonUI;
		}

		public void OnRibbonAction(IRibbonControl control)
		{
			try
			{
				TranscriberLogic.TranscriberUi.OnRibbonButtonClick(control);
			}
			catch (Exception ex)
			{
				TranscriberLogic.Error(@"OnRibbonAction", ex);
				TranscriberLogic.Logger.Info(control.Id);
			}
		}

		public void OnRibbonToggleButtonAction(IRibbonControl control, bool pressed)
		{
			try
			{
				TranscriberLogic.TranscriberUi.OnRibbonButtonClick(control);
			}
			catch (Exception ex)
			{
				TranscriberLogic.Error(@"OnRibbonToggleButtonAction", ex);
				TranscriberLogic.Logger.Info(control.Id);
			}
		}

		/// <summary>
		/// Ribbon callbacks can arrive before the UI object exists, so each returns a placeholder
		/// then; exceptions are logged and replaced with a default so they never reach Office.
		/// </summary>
		public string OnRibbonGetLabel(IRibbonControl control)
		{
			try
			{
				if (TranscriberLogic.TranscriberUi == null)
				{
					TranscriberLogic.Logger.Debug(@"Ribbon control initializing not ready: " + control.Id);
					return @"...initing";
				}
				
				if (!_dbg_initializedRibbonControls.Contains(control.Id))
				{
				    TranscriberLogic.Logger.Debug(@"Ribbon control initializing: " + control.Id);
				    TranscriberLogic.Logger.Debug(TranscriberLogic.TranscriberUi.GetRibbonLabelText(control));
				    _dbg_initializedRibbonControls.Add(control.Id);
				}
				return TranscriberLogic.TranscriberUi.GetRibbonLabelText(control);
			}
			catch (Exception ex)
			{
				TranscriberLogic.Error(@"OnRibbonGetLabel", ex);
				TranscriberLogic.Logger.Info(control.Id);
				return "error";
			}
		}

		/// <summary>
		/// Records controls whose label was already logged so each is logged once.
		/// </summary>
		private SortedSet<String> _dbg_initializedRibbonControls = new SortedSet<string>();

		public string OnRibbonGetScreentip(IRibbonControl control)
		{
			try
			{
				if (TranscriberLogic.TranscriberUi == null)
					return @"...initing";
				return TranscriberLogic.TranscriberUi.GetRibbonToolTipText(control);
			}
			catch (Exception ex)
			{
				TranscriberLogic.Error(@"OnRibbonGetScreentip", ex);
				TranscriberLogic.Logger.Info(control.Id);
				return @"error";
			}
		}

		public string OnRibbonGetSupertip(IRibbonControl control)
		{
			return "";
		}

		public bool OnRibbonGetVisible(IRibbonControl control)
		{
			try
			{
				if (TranscriberLogic.TranscriberUi == null)
					return true;
				return TranscriberLogic.TranscriberUi.GetRibbonVisible(control);
			}
			catch (Exception ex)
			{
				TranscriberLogic.Error(@"OnRibbonGetVisible", ex);
				TranscriberLogic.Logger.Info(control.Id);
				return true;
			}
		}
		public bool OnRibbonGetEnabled(IRibbonControl control)
		{
			try
			{
				if (TranscriberLogic.TranscriberUi == null)
					return true;
				return TranscriberLogic.TranscriberUi.GetRibbonButtonEnabled(control);
			}
			catch (Exception ex)
			{
				TranscriberLogic.Error(@"OnRibbonGetEnabled", ex);
				TranscriberLogic.Logger.Info(control.Id);
				return true;
			}
		}
		public bool OnRibbonGetPressed(IRibbonControl control)
		{
			try
			{
				if (TranscriberLogic.TranscriberUi == null)
					return false;
				return TranscriberLogic.TranscriberUi.GetRibbonToggleButtonPressed(control);
			}
			catch (Exception ex)
			{
				TranscriberLogic.Error(@"OnRibbonGetPressed", ex);
				TranscriberLogic.Logger.Info(control.Id);
				return false;
			}
		}

        public Bitmap OnRibbonGetImage(IRibbonControl control)
        {
            try
            {
                if (TranscriberLogic.TranscriberUi == null)
                    return null;
                return TranscriberLogic.TranscriberUi.GetRibbonButtonImage(control);
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(@"OnRibbonGetImage", ex);
                TranscriberLogic.Logger.Info(control.Id);
                return null;
            }
        }

		#endregion

		#region Added stuff from transcriber.dll

		public Application ThisApplication { get { return TranscriberLogic.ThisApplication; } set { TranscriberLogic.ThisApplication = value; } }

		public Document ThisDocument { get { return TranscriberLogic.ThisDocument; } }

		/// <summary>
		/// Takes the part before the first dot of the host version string, e.g. "15.0" gives 15.
		/// </summary>
		public int GetWordMajorVersion()
		{
			var ver = ThisApplication.Version;
			ver = ver.Split('.')[0];
			var verInt = int.Parse(ver);
			return verInt;
		}

		public bool IsRibbonUI()
		{
			if (RibbonUI != null)
				return true;

			var verInt = GetWordMajorVersion();
			// Without a loaded ribbon, major version 12 or higher is still treated as a ribbon
			// host.
			return verInt >= 12; // word(excel, powerpoint) 2007 and above must have ribbon interface
		}

		#endregion
	}
}
