/*
 * Checks the trial and registration flow of clsRegistration and of the program's Main against a
 * cleared registry. Start runs a constructor or Main while a 100 ms WinForms timer ticks in the
 * same message loop as any dialog that opens. On each tick the timer writes every control text of
 * frmRegistration into sDialog, clicks its first button and closes any game window, recording that
 * in bGameShown. The constructor clears the registry so each test begins as a first run.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using EvleTro;
using Microsoft.Win32;
using Xunit;

namespace EvleTro.Tests
{
	/// <summary>
	/// The registry lives in the temporary home that tests.runsettings gives the test host.
	/// </summary>
	public class RegistrationTests
	{
		private const string TRIAL_KEY = @"1.0\llgsft\415315";
		private const string ORDER_KEY = @"Software\EvleTro\415315";
		public static string sDialog;
		public static bool bGameShown;

		public RegistrationTests()
		{
			ClearRegistry();
		}

		public static void ClearRegistry()
		{
			// Passing false means a missing tree is not an error; all three roots go, so no stored
			// trial or order state survives.
			Registry.CurrentUser.DeleteSubKeyTree("Software", false);
			Registry.CurrentUser.DeleteSubKeyTree("1.0", false);
			Registry.CurrentUser.DeleteSubKeyTree("Z.0", false);
		}

		/// <summary>
		/// Runs a start while a timer reads the registration dialog and clicks its OK, with both
		/// fields empty, and closes a game window that comes up.
		/// </summary>
		public static void Start(MethodInvoker oStart)
		{
			sDialog = "";
			bGameShown = false;
			Timer oTimer = new Timer();
			oTimer.Interval = 100;
			oTimer.Tick += delegate
			{
				// A copy of OpenForms is looped over so forms can close inside the loop without
				// changing the collection being enumerated.
				foreach (Form oForm in new ArrayList(Application.OpenForms))
				{
					if (oForm is frmRegistration)
					{
						foreach (Control oControl in oForm.Controls)
						{
							sDialog += oControl.Text + "\n";
						}
						GameTests.Find<Button>(oForm).PerformClick();
					}
					if (oForm is CFDudeWMS)
					{
						bGameShown = true;
						oForm.Close();
					}
				}
			};
			oTimer.Start();
			oStart();
			// Disposing stops the timer, so it cannot click dialogs in later tests.
			oTimer.Dispose();
		}

		private static string StoredTrialCount()
		{
			// OpenSubKey returns null for a missing key, so a start that stored nothing fails
			// here.
			return (string) Registry.CurrentUser.OpenSubKey(TRIAL_KEY).GetValue("A");
		}

		[Fact]
		public void FirstStartGivesTrialsAndEachStartUsesOne()
		{
			clsRegistration oReg = null;
			Start(delegate { oReg = new clsRegistration(415315, "LoliPop"); });
			Assert.Contains("Trials Left:25", sDialog);
			Assert.True(oReg.bTrialActive);
			Assert.False(oReg.bRegistered);
			Assert.Equal("29", StoredTrialCount());

			Start(delegate { oReg = new clsRegistration(415315, "LoliPop"); });
			// Each start lowers both the shown count and the stored value by one.
			Assert.Contains("Trials Left:24", sDialog);
			Assert.Equal("28", StoredTrialCount());
		}

		[Fact]
		public void ExpiredTrialEndsTheProgramWithoutBoard()
		{
			// This stored value makes Main show the expired dialog, return 0, open no game window
			// and leave the value unchanged.
			Registry.CurrentUser.CreateSubKey(TRIAL_KEY).SetValue("A", "5");
			ArrayList oErrors = new ArrayList();
			System.Threading.ThreadExceptionEventHandler oHandler = delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { oErrors.Add(e.Exception); };
			// Exceptions that WinForms sends to ThreadException are collected here rather than
			// reaching the test thread; the handler is removed after the run.
			Application.ThreadException += oHandler;
			int iExit = -1;
			Start(delegate { iExit = CFDudeWMS.Main(new string[0]); });
			Application.ThreadException -= oHandler;

			Assert.Contains("Expired", sDialog);
			Assert.Empty(oErrors);
			Assert.False(bGameShown);
			Assert.Equal(0, iExit);
			Assert.Equal("5", StoredTrialCount());
		}

		[Fact]
		public void WrongRegistrationCodeIsRefusedAndNotStored()
		{
			clsRegistration oReg = null;
			Start(delegate { oReg = new clsRegistration(415315, "LoliPop"); });
			Assert.False(oReg.AddRegCode("1234", "5678"));
			Assert.False(oReg.bRegistered);
			// The order key itself must exist after a start, and the refused code leaves no RegNo
			// value in it.
			Assert.Null(Registry.CurrentUser.OpenSubKey(ORDER_KEY).GetValue("RegNo"));
		}
	}
}
