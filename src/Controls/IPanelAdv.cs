/*
 * Contract for a selectable, captioned panel with a decoration image and a StateChanged event.
 */
namespace Quest.JobManagement.UI.Controls
{
	using System;
	using System.Drawing;

	public interface IPanelAdv
	{
		bool Enabled
		{
			get;
			set;
		}

		bool IsSelected
		{
			get;
			set;
		}

		string Caption
		{
			get;
			set;
		}

		Image DecorateImage
		{
			get;
			set;
		}

		event EventHandler StateChanged;
	}
}
