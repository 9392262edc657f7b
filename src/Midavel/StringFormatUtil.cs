/*
 * Builds display strings: a question file path, conflict and environment labels, signed chemistry
 * numbers, percentages, grade letters with minus or plus suffixes, and text with two typographic
 * characters replaced by ASCII.
 */
using System;
using Midavel.ChemistryConflict;
using Midavel.Match;
using UnityEngine;

namespace Midavel
{
    public static class StringFormatUtil
    {
        public static string GetTrainingQuestionListFileName(TrainingSubjectType subjectType)
        {
            // The enum's underlying number goes into the name, so a value of 3 gives
            // "questions/questions_3.json".
            return string.Format("questions/questions_{0}.json", (int)subjectType);
        }
        
        public static string GetChemistryConflictCharacter(ChemistryConflictCharacterType withCharacter)
        {
            return string.Format("Resolve {0}'s Conflict", StringsManager.GetCharacterName(withCharacter).ToUpper());
        }
        
        public static string GetCharacterChemistryValue(float value)
        {
            if (value == 0)
                return "0";
            
            // FloorToInt rounds down, so 2.7 shows "+2" and -2.3 shows "-3". Only exactly zero
            // takes the branch above, so 0.4 shows "+0".
            return (value > 0) ? ("+"+Mathf.FloorToInt(value)) : Mathf.FloorToInt(value).ToString();
        }

        public static string GetPass(bool value)
        {
            return value ? "PASS" : "FAIL";
        }
        
        public static string GetConflictPass(bool value)
        {
            return value ? "COMPLETE" : "UNSUCCESSFUL";
        }
        
        public static string GetAtEnvironmentName(MatchEnvironmentType environmentType)
        {
            return string.Format("@ {0}", StringsManager.GetEnvironmentName(environmentType));
        }
        
        public static string GetCharacterConflictDisplay(ChemistryConflictCharacterType withCharacter, ChemistryConflictCharacterType againstCharacter)
        {
            return string.Format("{0} & {1}", StringsManager.GetCharacterName(withCharacter), StringsManager.GetCharacterName(againstCharacter));
        }

        public static string GetRatio(float factor)
        {
            if (factor == 0f)
                return "-";
            
            // A factor of 0.456 rounds to 46 and shows "46%"; exactly zero shows "-".
            return Mathf.Round(factor*100f)+"%";
        }

        public static string GetCombo(int combo)
        {
            return string.Format("+{0}", combo);
        }

        public static string GetGradeText(PlayerCharacterGradeType gradeType, float gradeFactor)
        {
            if(PlayerCharacterGradeTypeUtil.IsMaxGradeValue(gradeFactor))
                return "A+";
            
            // The minimum grade shows a plain "D" whatever its factor.
            if(PlayerCharacterGradeTypeUtil.IsMinGrade(gradeType))
                return "D";
            
            // Only the fraction picks the suffix. Below 0.3 gives "-", below 0.6 gives no suffix
            // and the rest gives "+", so B with 0.7 gets the B string plus "+". The % operator
            // keeps a negative fraction negative, which lands in the minus band.
            gradeFactor %= 1f;
            string grade = StringsManager.GetGrade(gradeType);
            string gradeFactorString;
            if (gradeFactor < 0.3f)
            {
                gradeFactorString = "-";
            }
            else if(gradeFactor < 0.6f)
            {
                gradeFactorString = string.Empty;
            }
            else
            {
                gradeFactorString = "+";
            }
            
            return grade+gradeFactorString;
        }
        
        /// <summary>
        /// Shows the text one band above: a fraction of 0.1 becomes 0.4 and 0.4 becomes 0.7. From
        /// the plus band it moves to the next enum value at 0, its minus band, which relies on
        /// consecutive underlying values. At the max grade the plus band is left unchanged.
        /// </summary>
        public static string GetNextGradeText(PlayerCharacterGradeType gradeType, float gradeFactor)
        {
            gradeFactor %= 1f;
            
            if(gradeFactor < 0.6f)
            {
                gradeFactor += 0.3f;
            }
            else if(!PlayerCharacterGradeTypeUtil.IsMaxGrade(gradeType))
            {
                gradeFactor = 0f;
                gradeType = gradeType + 1;
            }
            
            return GetGradeText(gradeType, gradeFactor);
        }

        public static string ReplaceProblemCharacters(string source)
        {
            // Replaces the single ellipsis character with three dots and the right single
            // quotation mark with an apostrophe; a null string throws.
            return source.Replace("…", "...").Replace("’", "'");
        }

        /// <summary>
        /// Returns a new array and leaves the source untouched.
        /// </summary>
        public static string[] ReplaceProblemCharacters(string[] source)
        {
            string[] output = new string[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                output[i] = ReplaceProblemCharacters(source[i]);
            }

            return output;
        }

        /// <summary>
        /// Each row goes through the array overload, so every row in the result is a new array.
        /// </summary>
        public static string[][] ReplaceProblemCharacters(string[][] source)
        {
            string[][] output = new string[source.Length][];
            for (int i = 0; i < source.Length; i++)
            {
                output[i] = ReplaceProblemCharacters(source[i]);
            }
            
            return output;
        }
    }
}
