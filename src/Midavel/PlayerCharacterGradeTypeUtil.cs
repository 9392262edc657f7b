/*
 * Treats a grade as a float value whose integer part is a PlayerCharacterGradeType and whose
 * fraction is split into bands at 0.3 and 0.6. The comparisons assume D has the lowest and A the
 * highest underlying value, and the top value is A plus 1. It provides checks against the bounds,
 * steps between bands and maps a value back to an enum.
 */
namespace Midavel
{
    public static class PlayerCharacterGradeTypeUtil
    {
        public const PlayerCharacterGradeType MAX_GRADE_TYPE = PlayerCharacterGradeType.A;
        public const PlayerCharacterGradeType MIN_GRADE_TYPE = PlayerCharacterGradeType.D;
        
        /// <summary>
        /// A value of A plus 1 means grade A with a full factor, the highest value
        /// GetNextGradeValue produces.
        /// </summary>
        public const float MAX_GRADE_VALUE = (int)MAX_GRADE_TYPE + 1f;
        public const float MIN_GRADE_VALUE = (int)MIN_GRADE_TYPE + 0f;
        
        public static bool IsMaxGrade(this PlayerCharacterGradeType grade)
        {
            return grade >= MAX_GRADE_TYPE;
        }
        
        public static bool IsMaxGradeValue(this PlayerCharacterGradeType grade, float gradeFactor)
        {
            // Max only when the grade is A and its factor has reached 1.
            return grade >= MAX_GRADE_TYPE && gradeFactor >= 1f;
        }
        
        public static bool IsMaxGradeValue(float gradeValue)
        {
            return gradeValue >= MAX_GRADE_VALUE;
        }

        public static bool IsMinGrade(this PlayerCharacterGradeType grade)
        {
            return grade <= MIN_GRADE_TYPE;
        }
		
		public static bool IsMinGradeValue(this PlayerCharacterGradeType grade, float gradeFactor)
        {
            // Min only at grade D with no fractional factor, i.e. sitting exactly on D's whole
            // number.
            return grade <= MIN_GRADE_TYPE && MathUtil.Modulo(gradeFactor, 1f) <= 0f;
        }
        
        public static bool IsMinGradeValue(float gradeValue)
        {
            return gradeValue <= MIN_GRADE_VALUE;
        }
        
        /// <summary>
        /// Drops to the top of the band below within the same grade: with grade n, n+0.7 gives
        /// n+0.59, n+0.45 gives n+0.29, and n+0.1 gives n. A value at or above the top is treated
        /// as A with a full factor, giving A+0.59.
        /// </summary>
        public static float GetPreviousGradeValue(float currentGradeValue)
        {
            int grade = (int)currentGradeValue;
            float gradeFactor = currentGradeValue % 1f;
            if(IsMaxGradeValue(currentGradeValue))
            {
                grade = (int)MAX_GRADE_TYPE;
                gradeFactor = 1f;
            }
            
            if(gradeFactor >= 0.6f)
            {
                gradeFactor = 0.59f;
            }
            else if(gradeFactor >= 0.3f)
            {
                gradeFactor = 0.29f;
            }
            else
            {
                gradeFactor = 0f;
            }
            
            return grade + gradeFactor;
        }
        
        /// <summary>
        /// Moves up one band: n+0.1 gives n+0.31, n+0.45 gives n+0.61, and n+0.7 gives n+1 below A.
        /// At A the top band yields A+1, after which the value stays there.
        /// </summary>
        public static float GetNextGradeValue(float currentGradeValue)
        {
            int grade = (int)currentGradeValue;
            float gradeFactor = MathUtil.Modulo(currentGradeValue, 1f);
            
            if(gradeFactor < 0.3f)
            {
                gradeFactor = 0.31f;
            }
            else if(gradeFactor < 0.6f)
            {
                gradeFactor = 0.61f;
            }
            else if(grade < (int)MAX_GRADE_TYPE)
            {
                grade += 1;
                gradeFactor = 0f;
            }
            else
            {
                gradeFactor = 1f;
            }
            
            return grade + gradeFactor;
        }
        
        /// <summary>
        /// Each grade owns the range from its own value up to its value plus 1. Anything below D+1,
        /// including negatives, maps to D, and anything from B+1 upward maps to A, so NONE is never
        /// returned.
        /// </summary>
        public static PlayerCharacterGradeType GetGradeTypeFromValue(float value)
        {
            PlayerCharacterGradeType gradeType = PlayerCharacterGradeType.NONE;
            if(value < (int)PlayerCharacterGradeType.D + 1)
            {
                gradeType = PlayerCharacterGradeType.D;
            }
            else if(value < (int)PlayerCharacterGradeType.C + 1)
            {
                gradeType = PlayerCharacterGradeType.C;
            }
            else if(value < (int)PlayerCharacterGradeType.B + 1)
            {
                gradeType = PlayerCharacterGradeType.B;
            }
            else
            {
                gradeType = PlayerCharacterGradeType.A;
            }
            
            return gradeType;
        }
    }
}
