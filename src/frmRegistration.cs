/*
 * A modal dialog, shown by clsRegistration while the product is unregistered, in which the user
 * enters an order reference and a registration number or continues without them. Its controls are
 * built and placed in code, and each row is positioned from the label above it. OK passes both
 * entries to AddRegCode only when both are filled in and otherwise just closes the dialog. Every
 * close path goes through Form_Closing, which raises the registration object's TrialOver event
 * once the trial has ended with no accepted registration.
 */
using System;
using System.Drawing ; 
using System.ComponentModel ; 
using System.Windows.Forms ; 
using Microsoft.VisualBasic;
using Microsoft.WindowsCE;
using Microsoft.WindowsCE.Forms;
using PInvokeLibrary;

namespace EvleTro
{
	public class frmRegistration :  System.Windows.Forms.Form
	{
		System.Windows.Forms.Label lblRegMessage;
		System.Windows.Forms.Label lblOrderNo;
		ClipBoardTextBox txtOrderNo;
		System.Windows.Forms.Label lblRegNo;
		ClipBoardTextBox txtRegNo ; 
		System.Windows.Forms.Label lblTrialsLeft ;
		System.Windows.Forms.Button cmdSave; 

		System.Windows.Forms.MainMenu mainMenu1;
		System.Windows.Forms.MenuItem mnuFile;

		/// <summary>
		/// The shared registration object: the dialog reads its flags and trial count and sends
		/// entries back through AddRegCode.
		/// </summary>
		clsRegistration myReg ;

		public frmRegistration(clsRegistration MyPassReg)
		{
			myReg = MyPassReg ; 

			ControlBox = true ; 
			MinimizeBox = false ; 
			this.ForeColor = Color.Black ;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
			this.Resize += new System.EventHandler(this.Form_Refresh);

			lblRegMessage = new Label(); 
			lblRegMessage.Location = new Point(10,5);
			lblRegMessage.Size     = new  Size(230,100);
			// The wording depends on bTrialActive as it was set before the dialog opened; the
			// expired text drops the option to leave the fields blank.
			if (myReg.bTrialActive )
				lblRegMessage.Text     =  "EvleTro " + myReg.sAppName + '\r' + "This is a trial version and requires registration, please enter the OrderRef and Registration Number given when purchased, or leave blank for trial." + '\r' + "You can purchase Evletro "  + myReg.sAppName + " from www.pocketgear.com" ;
			else lblRegMessage.Text     =  "EvleTro " + myReg.sAppName + '\r' + "trial version Expired, requires registration, please enter the OrderRef and Registration Number given when purchased." + '\r' + "You can purchase Evletro "  + myReg.sAppName + " from www.pocketgear.com" ;
			lblRegMessage.Visible= true ;
			lblRegMessage.BackColor  = this.BackColor; 
			this.Controls.Add(lblRegMessage);

			lblOrderNo = new Label(); 
			lblOrderNo.Location = new Point(10,110);
			lblOrderNo.Size     = new  Size(80,20);
			lblOrderNo.Text     =  "OrderRef:";
			lblOrderNo.Visible= true ;
			lblOrderNo.BackColor  = this.BackColor; 
			this.Controls.Add(lblOrderNo);

			txtOrderNo = new ClipBoardTextBox(); 
			// Each text box sits directly to the right of its label, and later rows are placed 5
			// pixels below the previous label.
			txtOrderNo.Location = new Point(lblOrderNo.Left + lblOrderNo.Width,lblOrderNo.Top );
			txtOrderNo.Size     = new  Size(120,20);
			txtOrderNo.Visible= true ;
			txtOrderNo.Enabled= true ;
			this.Controls.Add(txtOrderNo);

			lblRegNo = new Label(); 
			lblRegNo.Location = new Point(10,lblOrderNo.Top + lblOrderNo.Height + 5);
			lblRegNo.Size     = new  Size(80,20);
			lblRegNo.Text     =  "Reg No:";
			lblRegNo.Visible= true ;
			lblRegNo.BackColor  = this.BackColor; 
			this.Controls.Add(lblRegNo);
		
			txtRegNo = new ClipBoardTextBox();
			txtRegNo.Location = new Point(lblRegNo.Left + lblRegNo.Width, lblRegNo.Top);
			txtRegNo.Size     = new  Size(120,20);
			txtRegNo.Visible= true ;
			txtRegNo.Enabled= true ;
			this.Controls.Add(txtRegNo);

			cmdSave = new Button(); 
			cmdSave.Location = new Point(10,lblRegNo.Top + lblRegNo.Height + 5);
			cmdSave.Size     = new  Size(50,20);
			cmdSave.Visible= true ;
			cmdSave.Text = "OK" ; 
			cmdSave.Click +=new System.EventHandler(cmdSave_Click); 
			this.Controls.Add(cmdSave);
 
		
			lblTrialsLeft = new Label(); 
			lblTrialsLeft.Location = new Point(70,cmdSave.Top);
			lblTrialsLeft.Size     = new  Size(160,40);
			// Shows the trial count computed before this run's decrement, along with the owner
			// name from which the registration code is derived.
			lblTrialsLeft.Text     =  "Trials Left:" + myReg.iTrialsLeft + '\r'+"DeviceID:"+ myReg.GetOwnerName() ;
			lblTrialsLeft.Visible= true ;
			lblTrialsLeft.BackColor  = this.BackColor; 
			this.Controls.Add(lblTrialsLeft);




			mainMenu1 = new MainMenu();
			mnuFile = new System.Windows.Forms.MenuItem();
			mnuFile.Text = "File";
			mainMenu1.MenuItems.Add(this.mnuFile);
			this.Menu=mainMenu1; 


			
		}

		 

		/// <summary>
		/// On every resize, focus returns to the order box, and any failure to focus is ignored.
		/// </summary>
		private void Form_Refresh(object sender, System.EventArgs e)
		{
			try
			{
				this.txtOrderNo.Focus();
			}
			catch {}
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			// If either field is blank, the dialog closes without validation, so leaving both
			// empty continues the trial when it is still active.
			if ((this.txtOrderNo.Text != "" )&&( this.txtRegNo.Text  != ""))
			{
				if (myReg.AddRegCode(this.txtOrderNo.Text ,  this.txtRegNo.Text))
				{
				MessageBox.Show("Registration successful, Thank you.");
				this.Close();
				}
				else
				{
					// After a failed check the dialog stays open so the user can retry.
					MessageBox.Show("Invalid Registration Code!!");
				
				}
			}
			else
			{
				this.Close();
			}


		}
		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Runs for the OK button and the control box alike. The event fires only when the
			// trial is over and AddRegCode has not set bRegistered.
			if ((!myReg.bTrialActive) && (!myReg.bRegistered))
			{
				myReg.FireTrialOver();
			}
		}

	}

}
