/*
 * Decides at construction whether the product is registered or still on trial, using values kept
 * under several registry keys for each product ID. The constructor reads the stored order number
 * and registration code and checks them against GenRegCode, which derives the expected code from
 * the device owner name and the two IDs. When the product is unregistered, it reads or seeds the
 * trial counter and then shows frmRegistration modally; that dialog may call AddRegCode. After the
 * dialog closes, an active trial is charged one use, and FireTrialOver lets the dialog raise
 * TrialOver.
 */
using System;
using System.Windows.Forms ; 
using Microsoft.VisualBasic;
using Microsoft.WindowsCE;
using Microsoft.WindowsCE.Forms;
using PInvokeLibrary ; 

namespace EvleTro
{
	public delegate void MyClickEventHandler(object sender, System.EventArgs e, int iSelectedRemoved);
	public delegate void MyEventHandler(object sender, System.EventArgs e);
	public class clsRegistration
	{
		public event MyEventHandler TrialOver;
		public bool bRegistered;
		public bool bTrialActive; 
		int iProductID;
		public  int iThisOrderNo;
		public string sThisRegCodeEntered;
		public string sAppName; 
		public int iTrialsLeft ; 

		protected virtual void OnTrialOver(System.EventArgs e)
		{
			if (TrialOver != null)
			{
				TrialOver(this, e); // Invokes the delegates.
			}
		}
		public void FireTrialOver() 
		{

			System.EventArgs e = new System.EventArgs();
			OnTrialOver(e);

		}

		public clsRegistration(int lPassProductID, string sPassAppName)
		{
			sAppName = sPassAppName ; 
			iProductID = lPassProductID ;  
			string sResult ="" ; 

			int Result =0;  
			//CreateTheKey if needed
			try
			{
				Result  = Registry.CreateKey("Software\\EvleTro\\" + iProductID.ToString());
			}
			catch {}
			try
			{
				Result  = Registry.CreateKey("1.0\\llgsft\\" + iProductID.ToString());
			}
			catch{} 
			
			//lORderNo
			Result = Registry.GetStringValue("Software\\EvleTro\\" + iProductID,"OrderNo",ref sResult);
			// A result of 0 is treated as a successful read; a stored order number that is not
			// numeric falls back to 0.
			if (Result==0)
			{
				try
				{

					iThisOrderNo  =int.Parse(sResult);  
				}
				catch
				{
					iThisOrderNo = 0 ; 
				}

			}

			//RegCode
			Result = Registry.GetStringValue("Software\\EvleTro\\" + iProductID,"RegNo",ref sResult);
			if (Result==0)
			{
				// Only the text before the first NUL is kept; a value with no NUL leaves the
				// entered code empty.
				if (sResult.IndexOf('\0') >=0)
				{
					string[] sSplitRegNo = sResult.Split('\0');
					sThisRegCodeEntered  = sSplitRegNo[0]; 
				}
				else
				{
					sThisRegCodeEntered = "";
				} 
			
			}

			// An empty stored code can equal GenRegCode only when the owner name is blank, and the
			// final else keeps that case on trial rather than registered.
			if (sThisRegCodeEntered != GenRegCode( iProductID, iThisOrderNo ) )
			{
				bRegistered  = false;
				bTrialActive = true ; 
			}
			else if (sThisRegCodeEntered != "")
			{
				bRegistered  = true;
				bTrialActive = false ; 
			}
			else
				
			{
				bRegistered  = false;
				bTrialActive = true ; 
			}

			if ((!bRegistered) && (bTrialActive))
			{
				//retreive trial value
				Result = Registry.GetStringValue("1.0\\llgsft\\" + iProductID.ToString() ,"A",ref sResult); 

				// The counter stores trials left plus five, so a stored 29 gives 24 trials; a
				// stored value of 5 or less ends the trial at 0.
				if (Result == 0 ) //bottom section
				{
					iTrialsLeft = int.Parse(sResult) - 5; 
					if (iTrialsLeft <= 0)
					{
						bTrialActive= false;
						iTrialsLeft = 0 ; 
					}

				} //bottom section
				else
				{
		
			
					// With no counter, marker B separates a first run from a counter that is
					// missing after earlier runs. On a first run the counter is seeded with 30,
					// which means 25 trials. If the marker is present, the trial is over.
					Result = Registry.GetStringValue("Z.0\\Z.1\\" + iProductID.ToString() ,"B",ref sResult); 
					if (Result != 0 )	
					{
						//first time so just save						
						Registry.CreateValueString("1.0\\llgsft\\" + iProductID.ToString(),"A", "30");
						Registry.CreateValueString("Z.0\\Z.1\\" + iProductID.ToString() , "B","1"); 
						iTrialsLeft = 25; 
					}
					else 
					{
						bTrialActive = false ;
						iTrialsLeft = 0 ; 
					}
				
				}

				frmRegistration frmRegister  = new frmRegistration(this);
				frmRegister.ShowDialog();

			
			}
			
			// This is written back with the same +5 offset, so on a first run 25 becomes 24 and 29
			// is stored.
			if ((bTrialActive))
			{
			
				//if still active after dialog decrement trials left
				iTrialsLeft = iTrialsLeft - 1;
				Registry.CreateValueString("1.0\\llgsft\\" + iProductID.ToString() ,"A", (iTrialsLeft +5).ToString()); 
			}

		}

		public string GetOwnerName()
		{
			string sReturn = "" ;
			string sResult = ""; 
			int Result = Registry.GetStringValue("ControlPanel\\Owner","Owner",ref sResult); 
			if ((Result==0) && (sResult.IndexOf('\0') >= 0))
			{
				string[] sSplitResult  = sResult.Split('\0');
				sReturn = sSplitResult[0]; 

			}
			return sReturn;
		}
	

		public bool AddRegCode( string sOrderNo ,    string sRegCode )
		{
			Int32 lTempOrderNo =0 ; 
			try
			{
				lTempOrderNo = Int32.Parse(sOrderNo); 

			}
			catch {}
			// An order number that cannot be parsed is compared as 0. Both strings are stored as
			// typed, so the constructor re-derives the same code on the next run.
			if (GenRegCode( iProductID , lTempOrderNo) ==sRegCode)
				{
				bRegistered = true;
				Registry.CreateValueString("Software\\EvleTro\\" + iProductID , "OrderNo", sOrderNo );
				Registry.CreateValueString("Software\\EvleTro\\" + iProductID , "RegNo", sRegCode );


				return true;
			}
			else
			{

				return false;
			}

		}

		private string GenRegCode(int lProdID, int lOrderNo)
		{
			//generate the registration code with the current name


			//get the name
			string sName = GetOwnerName();
			// Example: product 7 and order 4 give 14+12=26, padded to "...00026". For the name
			// "Ab" the last two digits "26" are kept. 'A'(65)+2 and 'b'(98)+6 produce "67104". Any
			// pad zeros that survive become 5s.
			lOrderNo = lOrderNo * 3 ; 
			int i; 
			string sNewPad; 
			sNewPad = "000000000000000000000000000000"; 
			lProdID = lProdID * 2 ; 
			lProdID = lProdID + lOrderNo ; 
			sNewPad = sNewPad + lProdID.ToString();  

			sNewPad = sNewPad.Substring( sNewPad.Length - sName.Length , sName.Length ) ; 
			sNewPad = sNewPad.Replace("0","5"); 
			string sReturn = "" ; 
			for ( i = 0; i < sName.Length; i++ )
			{
				string TestIt = sName.Substring(i,1);
				string TestOut = sNewPad.Substring(i,1);
				char[] MyChar = TestIt.ToCharArray();
				
				sReturn = sReturn  + ( MyChar[0] + int.Parse(TestOut)).ToString(); 

			}
			return sReturn ; 
		}
	}
}
