/// <summary>
/// Two static classes of const strings give readable labels, one class for training difficulties
/// and one for training subjects.
/// </summary>
public static class TrainingDifficultyStringConstants
{ 
	public const string EASY = "Easy";
	public const string MEDIUM = "Medium";
	public const string HARD = "Hard";
}

public static class TrainingSubjectStringConstants
{
	public const string BIOLOGY = "Biology";
	public const string CHEMISTRY = "Chemistry";
	public const string COMPUTING = "Computing";
	public const string ENGINEERING = "Engineering";
	/// <summary>
	/// Unlike the others, this label is a shortened form of its constant's name.
	/// </summary>
	public const string ENVIRONMENTAL_SCIENCE = "Enviro Science";
	public const string MATHS = "Maths";
	public const string PHYSICS = "Physics";	
}
