/*
 * Empty page model with only a parameterless constructor and no state.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TORDAFEN.ViewModels;

public class TORDAFENMainPageModel
{
	public TORDAFENMainPageModel()
	{

	}
}
