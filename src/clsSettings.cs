/*
 * Keeps name-value settings in the first table of a DataSet, loaded from an XML schema and a data
 * file under the program folder, and writes the whole file back after every change.
 */
using System;
using System.Data;
using System.Reflection;
using System.IO;

namespace EvleTro {
	public class clsSettings {
        public DataSet DTSettings; 
		string sPath, sSettingsXSD, sSettingsXML;
		
		public clsSettings() {
			sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
			sSettingsXSD = sPath + @"\XML\Schema\Settings.xsd";
			sSettingsXML = sPath + @"\XML\Data\Settings.xml"; 
			DTSettings = new DataSet();
			DTSettings.ReadXmlSchema(sSettingsXSD);
			DTSettings.ReadXml(sSettingsXML);
		}

		/// <summary>
		/// Doubles single quotes so the value stays one literal in a Select filter, turning O'Brien
		/// into O''Brien; null becomes an empty string.
		/// </summary>
		private static string EscapeFilterValue(string sValue) {
			if (sValue == null) {
				return "";
			}
			return sValue.Replace("'", "''");
		}

		public void SetItem(string sItem, string sData) { 
			string sFilter;
            sFilter = "Item='" + EscapeFilterValue(sItem) + "'";
            DataRow[] dataRowArray = DTSettings.Tables[0].Select(sFilter);
            // Updates the first matching row, or adds a row when the item is new.
            if (dataRowArray.Length > 0) {
				dataRowArray[0]["Item"] = sItem;
                dataRowArray[0]["Data"] = sData;
			} else {
				DataRow oNewRow = DTSettings.Tables[0].NewRow();
				oNewRow["Item"] = sItem;
				oNewRow["Data"] = sData;
				DTSettings.Tables[0].Rows.Add(oNewRow);
			}
			UpdateMe();
		}

		public string GetItem(string sItem, string sDefault) { 
			string sFilter;
			sFilter = "Item='" + EscapeFilterValue(sItem) + "'";
			DataRow[] dataRowArray = DTSettings.Tables[0].Select(sFilter);
			if (dataRowArray.Length > 0) {
				return dataRowArray[0]["Data"].ToString();
			}
			// A missing item returns the caller's default, and that default is not stored.
			return sDefault;
		}
		public void UpdateMe() {
			DTSettings.AcceptChanges();
			DTSettings.WriteXml(sSettingsXML);
		}					
	}
}
