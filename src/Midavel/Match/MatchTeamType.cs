namespace Midavel.Match
{
	public enum MatchTeamType
	{
		/// <summary>
		/// NONE sits at -1 so the real teams keep their explicit values 0 to 11.
		/// </summary>
		NONE = -1,

		AIME_HIGH = 0,
		SIKERS = 1,
		BREADHEADS = 2,
		NERDCORE = 3,
		BUTT_FACERS = 4,
		DUMB_DOMBS = 5,
		EGLAF = 6,
		LONERS = 7,
		SCHWEET = 8,
		KEWL = 9,
		XTREME_HIGH = 10,
		PAWS = 11,
	}
}
