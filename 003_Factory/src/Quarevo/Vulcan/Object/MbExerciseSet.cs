using System;
using System.Text.RegularExpressions;

namespace Quarevo.Vulcan.Object
{
    /// <summary>
    /// A list of exercises with lookups and filters that return new sets sharing the same exercise
    /// objects.
    /// </summary>
    public class MbExerciseSet : MbJsonableArray<MbExercise>
    {
        public MbExerciseSet()
        {
        }

        /**
         * Return a Exercise object for a given ID. Null if not found.
         */
        public MbExercise getById(string pId)
        {
            return Values.Find(x => x.Id == pId);
        }

        /**
         * Return a Exercise object for a given UID. Null if not found.
         */
        public MbExercise getByUId(string pUId)
        {
            return Values.Find(x => x.UId == pUId);
        }

        /**
         * Return a Exercise object for a given UID and Level. Null if not found.
         */
        public MbExercise getByUIdAndLevel(string pUId, MbExerciseLevel pLevel)
        {
            // An exercise UId may appear once per level, so UId alone can be ambiguous; this
            // returns the first match on both.
            return Values.Find(x => (x.UId == pUId) && (x.Level == pLevel));
        }

        /**
         * Returns a subset of this set satisfying the given pDomain.
         */
        public MbExerciseSet filterByDomain(MbDomain pDomain)
        {
            // The subset holds the same instances, not copies; an empty set results when nothing
            // matches.
            MbExerciseSet subSet = new MbExerciseSet();
            foreach (MbExercise exercise in Values)
            {
                if (exercise.isSupported(pDomain))
                {
                    subSet.Values.Add(exercise);
                }
            }
            return subSet;
        }

        /**
         * Returns a subset of this set whose UIDs match the given pUIdRegex.
         */
        public MbExerciseSet filterByUIdRegex(Regex pUIdRegex)
        {
            MbExerciseSet subSet = new MbExerciseSet();
            foreach (MbExercise exercise in Values)
            {
                // Match, not a full-string test: an unanchored pattern matches any UId containing
                // it.
                if (pUIdRegex.Match(exercise.UId).Success)
                {
                    subSet.Values.Add(exercise);
                }
            }
            return subSet;
        }
    }
}
