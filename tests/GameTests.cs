/*
 * Drives the high-score data, the score entry and list forms, the game menu and the settings store
 * end to end. EmptyData gives a MyData with its first table cleared, so each test starts from an
 * empty list. Find and OpenForm locate controls and windows that the code under test creates
 * itself, and Pump runs the message loop for changes that only happen while messages are handled.
 * The tests that write the file and the settings use GUID values, so a pass cannot come from data
 * left behind by an earlier run.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EvleTro;
using Xunit;

namespace EvleTro.Tests
{
	public class GameTests
	{
		/// <summary>
		/// Runs the message loop until bDone gives true, or three seconds have passed.
		/// </summary>
		public static void Pump(Func<bool> bDone)
		{
			// The three-second cap keeps a condition that never comes true from hanging the run;
			// callers assert afterwards, so a timeout shows up as a failed assertion.
			DateTime dEnd = DateTime.Now.AddSeconds(3);
			while (!bDone() && DateTime.Now < dEnd)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		public static T Find<T>(Control oParent) where T : Control
		{
			// Only direct children are searched, and the first match in Controls order wins.
			foreach (Control oControl in oParent.Controls)
			{
				if (oControl is T)
				{
					return (T) oControl;
				}
			}
			return null;
		}

		private static T OpenForm<T>() where T : Form
		{
			// Application.OpenForms holds only open forms, so this gives null once a form has been
			// closed.
			foreach (Form oForm in Application.OpenForms)
			{
				if (oForm is T)
				{
					return (T) oForm;
				}
			}
			return null;
		}

		private static MyData EmptyData()
		{
			MyData oData = new MyData();
			oData.DTHighScore.Tables[0].Clear();
			return oData;
		}

		[Fact]
		public void ScoreIsHighWhileAtMostFiveBeatIt()
		{
			MyData oData = EmptyData();
			for (int i = 1; i <= 5; i++)
			{
				oData.AddItem("P" + i, 1000 + i);
			}
			oData.AddItem("Low", 10);
			// The "Low" row makes six rows, yet 1000 still counts while only five scores beat it;
			// the sixth higher score, 1006, pushes it out.
			Assert.True(oData.IsItHighScore(1000));
			oData.AddItem("P6", 1006);
			Assert.False(oData.IsItHighScore(1000));
		}

		[Fact]
		public void EntrySavesTheNameOrCancelsAndTheListFollows()
		{
			MyData oData = EmptyData();
			frmHighScore oEntry = new frmHighScore(oData, 1500);
			oEntry.Show();
			Find<ClipBoardTextBox>(oEntry).Text = "Ann";
			// Saving with the first button stores the name with the score and opens the list form,
			// which is closed here.
			Find<Button>(oEntry).PerformClick();
			DataRowCollection oRows = oData.DTHighScore.Tables[0].Rows;
			Assert.Equal(1, oRows.Count);
			Assert.Equal("Ann", oRows[0]["Name"]);
			Assert.Equal(1500, oRows[0]["Score"]);
			OpenForm<frmHighScoreList>().Close();

			oEntry = new frmHighScore(oData, 900);
			oEntry.Show();
			// The second item of the first menu cancels: no row is added, but the list form still
			// opens.
			oEntry.Menu.MenuItems[0].MenuItems[1].PerformClick();
			Assert.Equal(1, oRows.Count);
			OpenForm<frmHighScoreList>().Close();
		}

		[Fact]
		public void ListKeepsTheSixHighestScoresInOrder()
		{
			MyData oData = EmptyData();
			for (int i = 1; i <= 7; i++)
			{
				oData.AddItem("P" + i, i * 100);
			}
			frmHighScoreList oList = new frmHighScoreList(oData, 0);
			oList.Show();
			DataRowCollection oRows = oData.DTHighScore.Tables[0].Rows;
			// The list form cuts the table down to six rows only once its messages are handled, so
			// the loop waits for the count.
			Pump(delegate { return oRows.Count == 6; });
			oList.Close();
			Assert.Equal(6, oRows.Count);
			for (int i = 0; i < 6; i++)
			{
				// Rows come out highest first: P7 with 700 down to P2 with 200, and P1 is dropped.
				Assert.Equal("P" + (7 - i), oRows[i]["Name"]);
				Assert.Equal((7 - i) * 100, oRows[i]["Score"]);
			}
		}

		[Fact]
		public void ListNewGameStartsANewBoard()
		{
			RegistrationTests.ClearRegistry();
			CFDudeWMS oGame = null;
			// The registry is cleared first so the game starts as on a first run, with Start
			// answering the registration dialog.
			RegistrationTests.Start(delegate { oGame = new CFDudeWMS(); });
			// The board is a private field, so it is read by reflection.
			ButtonArray oBoard = (ButtonArray) typeof(CFDudeWMS).GetField("MyControlArray", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oGame);
			string sBefore = Colours(oBoard);

			oGame.Menu.MenuItems[0].MenuItems[1].PerformClick();
			frmHighScoreList oList = OpenForm<frmHighScoreList>();
			// The list's button closes the list and deals a new board, so the colour string
			// changes.
			Find<Button>(oList).PerformClick();
			Assert.Null(OpenForm<frmHighScoreList>());
			Assert.NotEqual(sBefore, Colours(oBoard));
			oGame.Close();
		}

		private static string Colours(ButtonArray oBoard)
		{
			string sColours = "";
			foreach (GameImageButton oButton in oBoard)
			{
				sColours += oButton.Tag2;
			}
			return sColours;
		}

		[Fact]
		public void ScoresAreWrittenBesideTheExeAndReadBack()
		{
			string sName = Guid.NewGuid().ToString();
			MyData oData = EmptyData();
			oData.AddItem(sName, 300);
			oData.WriteScore();
			// The path is built from the assembly's folder, not the current directory.
			string sFile = Path.Combine(Path.GetDirectoryName(typeof(MyData).Assembly.Location), "XML/Data/HighScores.xml");
			Assert.Contains(sName, File.ReadAllText(sFile));

			// A fresh MyData reads the file back, so exactly the one written row must be there.
			DataRowCollection oRows = new MyData().DTHighScore.Tables[0].Rows;
			Assert.Equal(1, oRows.Count);
			Assert.Equal(sName, oRows[0]["Name"]);
			Assert.Equal(300, oRows[0]["Score"]);
		}

		[Fact]
		public void SettingsAreWrittenAtOnceAndReadBack()
		{
			string sValue = Guid.NewGuid().ToString();
			new clsSettings().SetItem("SoundActive", sValue);
			// Each value is set on a new instance and read on another, so it has to be saved at
			// once; the apostrophes check that quoting survives the round trip.
			new clsSettings().SetItem("it's", sValue + "'");
			clsSettings oSettings = new clsSettings();
			Assert.Equal(sValue, oSettings.GetItem("SoundActive", "1"));
			Assert.Equal(sValue + "'", oSettings.GetItem("it's", ""));
			Assert.Equal("1", oSettings.GetItem("Missing", "1"));
		}
	}
}
