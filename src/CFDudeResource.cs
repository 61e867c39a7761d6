using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;


namespace EvleTro
{
	public class CFDudeResource 
	{
		/// <summary>
		/// Returns null when the resource is missing or its type is not exactly Bitmap. Derived
		/// types fail the exact type comparison.
		/// </summary>
		public static Bitmap ReadBitmapResource(Assembly assembly,string resourceName,string bitmapName)
		{
			Bitmap bReturn = null;
			// Create a new Resource Manager.
			System.Resources.ResourceManager rm = 
				new System.Resources.ResourceManager
				(resourceName.Replace(".resources", String.Empty), assembly);
			// Retrieve a bitmap.
			System.Object oResource = rm.GetObject(bitmapName);
			// Confirm that the bitmap was retrieved.
			if ( oResource != null )
			{
				// Verify that the oResource is a bitmap.
				if ( oResource.GetType() == typeof(System.Drawing.Bitmap) )
				{
					// Create a bitmap from oResource
					bReturn = (Bitmap)oResource;
				}
			}
			return bReturn;
		}

		/// <summary>
		/// Same contract as ReadBitmapResource, but for an exact Icon type.
		/// </summary>
		public static System.Drawing.Icon ReadIconResource(Assembly assembly,string resourceName,string bitmapName)
		{
			System.Drawing.Icon iReturn = null;
			// Create a new Resource Manager.
			System.Resources.ResourceManager rm = 
				new System.Resources.ResourceManager
				(resourceName.Replace(".resources", String.Empty), assembly);
			// Retrieve an icon.
			System.Object oResource = rm.GetObject(bitmapName);
			// Confirm that the icon was retrieved.
			if ( oResource != null )
			{
				// Verify that the oResource is an icon.
				if ( oResource.GetType() == typeof(System.Drawing.Icon) )
				{
					// Create an icon from oResource
					iReturn = (System.Drawing.Icon)oResource;
				}
			}
			return iReturn;
		}

		/// <summary>
		/// The resource must be a Base64 string. Any failure, such as a missing resource, a value
		/// that is not a string, or bad Base64, shows a message box and returns null.
		/// </summary>
		public static byte[] ReadStream(Assembly assembly,string resourceName,string StreamName)
		{
			try
			{
				byte[] bReturn = null;
				// Create a new Resource Manager.
				System.Resources.ResourceManager rm = 
					new System.Resources.ResourceManager
					(resourceName.Replace(".resources", String.Empty), assembly);
				// Retrieve the Base64 encoded stream.
				byte[] oResource = System.Convert.FromBase64String((string)rm.GetObject(StreamName));
				if ( oResource != null )
				{
					bReturn = oResource;
				}
				return bReturn;
			}
			catch(Exception ex)
			{
				MessageBox.Show("ReadStream>>" + ex.Message + "++" + ex.ToString());
				return null;
			}
		}
	}
}
