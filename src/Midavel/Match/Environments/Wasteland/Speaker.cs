/*
 * Speaker prop whose behaviour all comes from BouncyThing.
 */
namespace Midavel.Match.Environments.Wasteland
{
	public class Speaker : BouncyThing
	{
	}
}
