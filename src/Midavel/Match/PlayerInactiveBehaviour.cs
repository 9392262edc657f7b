/*
 * Player behaviour that adds nothing to the empty base hooks.
 */
namespace Midavel.Match {
  public class PlayerInactiveBehaviour: MatchPlayerBehaviour {
  }
}
