/*
 * Loads the high-score table into a DataSet from XML files in the program's folder and saves it
 * back on WriteScore. StartNewGame raises the NewGame event that the game form handles.
 */
using System;
using System.Data;
using System.Reflection;
using System.IO;

namespace EvleTro
{
	public class MyData
	{
		public event MyEventHandler NewGame;
		public System.Data.DataSet DTHighScore;
		private string sPath;
		private string sHighScoreXSD;
		private string sHighScoreXML;

		public MyData()
		{
			sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
			sHighScoreXSD = sPath + @"\XML\Schema\HighScores.xsd";
			sHighScoreXML = sPath + @"\XML\Data\HighScores.xml";
			DTHighScore = new DataSet();
			DTHighScore.ReadXmlSchema(sHighScoreXSD);
			// The schema is read first so the Name and Score columns get their declared types
			// before the data loads.
			DTHighScore.ReadXml(sHighScoreXML);
		}
		public void AddItem(string sName, int iHighScore)
		{
			DataRow drNew = DTHighScore.Tables[0].NewRow();
			drNew["Name"] = sName;
			try
			{
				drNew["Score"] = iHighScore;
			}
			catch
			{
				// A score the column rejects is stored as 0 rather than dropping the row.
				drNew["Score"] = 0;
			}
			DTHighScore.Tables[0].Rows.Add(drNew);
			UpdateScore();
		}

		public void UpdateScore()
		{
			DTHighScore.AcceptChanges();
		}
		
		public void WriteScore()
		{
			DTHighScore.WriteXml(sHighScoreXML);
		}

		public bool IsItHighScore(int iScore)
		{
			string sWhich = "Score>" + iScore.ToString();
			bool bReturn = false;
			try
			{
				DataRow[] dr = DTHighScore.Tables[0].Select(sWhich);
				// GetUpperBound is the row count minus one, so the score qualifies while fewer
				// than six rows beat it: five higher rows give 4, which is true, and six give 5,
				// which is false; an empty table gives -1.
				if (dr.GetUpperBound(0)<5)
				{
					bReturn = true;
				}
			}
			catch
			{
			}
			return bReturn;
		}

		protected virtual void OnNewGame(EventArgs e)
		{
			NewGame(this,e);
		}

		public void StartNewGame()
		{
			EventArgs ev = new EventArgs();
			OnNewGame(ev);
		}

	}
}
