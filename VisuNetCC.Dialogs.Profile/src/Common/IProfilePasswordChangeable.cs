/*
 * Lets callers read and replace a user password held as a string.
 */
namespace VisuNetCC.Dialogs.Profile.Common
{
	public interface IProfilePasswordChangeable
	{
		string UserPassword { get; set; }
	}
}
