/*
 * Barrel prop whose behaviour all comes from FloatyThing.
 */
namespace Midavel.Match.Environments.Wasteland
{
	public class Barrel : FloatyThing
	{
	}
}
