/*
 * A PictureBox whose ISupportInitialize methods are empty, so initialization calls on it have no
 * effect.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Printing
{
	internal class InitializablePictureBox : PictureBox, ISupportInitialize
	{
		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}
