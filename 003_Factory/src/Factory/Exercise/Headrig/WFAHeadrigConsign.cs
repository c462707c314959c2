/*
 * Holds one headrig cutting plan as an ordered queue of steps. Subclasses supply the full sequence
 * through buildSteps, which the constructor stores once, and generateSteps copies it into a
 * working queue that callers walk step by step. getCurrentStep peeks at the head of that queue and
 * unstackStep removes it. getConsign serializes what is left, together with a cut list tallied
 * from the full sequence. Until generateSteps runs, the working queue is empty, so the step
 * queries return null or zero.
 */
using System.Collections.Generic;
using Factory.Application;

namespace Factory.Exercise.Headrig
{
    public abstract class WFAHeadrigConsign
    {
        /// <summary>
        /// Full step sequence from buildSteps. It is never dequeued here, so it can seed the
        /// working queue again and it is what the cut list is built from.
        /// </summary>
        protected Queue<WFHeadrigConsignStep> mSteps;
        protected Queue<WFHeadrigConsignStep> mCurrentSteps;

        public abstract WFBillonParameters.WFDiameter getDiameter();
        protected abstract Queue<WFHeadrigConsignStep> buildSteps();

        public WFAHeadrigConsign()
        {
            // buildSteps is called from the base constructor, so a subclass override runs before
            // that subclass's own constructor body has executed.
            mSteps = buildSteps();
            mCurrentSteps = new Queue<WFHeadrigConsignStep>();
        }
        
        //--------------------------------------------------------------------------
        // STEPS MANAGEMENT
        //--------------------------------------------------------------------------
        public WFHeadrigConsignStep getCurrentStep()
        {
            if (mCurrentSteps.Count != 0)
            {
                return mCurrentSteps.Peek();
            }
            return null;
        }

        /// <returns>Returns the number of evaluated steps, 
        /// steps counted : welgth from tree + cut operations
        /// steps omitted : rotation + evacuation + no ref cut
        /// NB. Must be call after consignment generation.
        /// </returns>
        public int getEvaluatedStepsCount()
        {
            int count = 0;
            // Only remaining steps are counted, so the result shrinks as unstackStep consumes
            // them; e.g. remaining [cut, rotate, cut, evacuate] gives 2.
            foreach (WFHeadrigConsignStep step in mCurrentSteps)
            {
                if (!(step is WFHeadrigConsignStepRotate)
                    && !(step is WFHeadrigConsignStepEvacuate)
                    && !(step is WFHeadrigConsignStepNoRefCut))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the live working queue rather than a copy, so dequeuing through it advances the
        /// consign just as unstackStep does; once every step is consumed it returns null instead of
        /// an empty queue.
        /// </summary>
        public Queue<WFHeadrigConsignStep> getRemainingSteps()
        {
            if (mCurrentSteps.Count > 0)
                return mCurrentSteps;
            return null;
        }

        public void unstackStep()
        {
            if (mCurrentSteps.Count != 0)
            {
                mCurrentSteps.Dequeue();
            }
        }

        public void generateSteps()
        {
            // Copies the full sequence in order into a fresh queue, which restarts the consign at
            // its first step; the step objects themselves are shared with mSteps.
            mCurrentSteps = new Queue<WFHeadrigConsignStep>(mSteps);
        }

        public Quarevo.Tools.JSONNode getConsign()
        {
            Quarevo.Tools.JSONClass root = new Quarevo.Tools.JSONClass();

            Quarevo.Tools.JSONArray consignSteps = new Quarevo.Tools.JSONArray();
            foreach (WFHeadrigConsignStep step in mCurrentSteps)
            {
                Quarevo.Tools.JSONClass consign = new Quarevo.Tools.JSONClass();
                consign.Add("TEXT", new Quarevo.Tools.JSONData(step.getStepText()));
                consign.Add("ANGLE", new Quarevo.Tools.JSONData(step.getRelativeAngle()));
                consign.Add("CUT", new Quarevo.Tools.JSONData(step.getCutSize()));
                consign.Add("TYPE", new Quarevo.Tools.JSONData(step.getCutType().ToString()));
                consignSteps.Add("ARRAY", consign);
            }
            root.Add("CONSIGNS", consignSteps);

            root.Add("CUTLIST", buildCutList());
            return root;
        }

        protected Quarevo.Tools.JSONArray buildCutList()
        {
            // ... group cuts by lenght
            Dictionary<string, int> cuts = new Dictionary<string, int>();
            // Reads mSteps, not the working queue, so the cut list covers the whole consign
            // however far it has progressed; e.g. cut sizes 27, 27 and 54 plus a rotation give
            // entries 27 with count 2 and 54 with count 1.
            foreach (WFHeadrigConsignStep step in mSteps)
            {
                if (!step.isNoReferenceCut() && !step.isRotationOnly())
                {
                    string key = step.getCutSize().ToString();
                    if (cuts.ContainsKey(key))
                    {
                        cuts[step.getCutSize().ToString()]++;
                    }
                    else
                    {
                        cuts[step.getCutSize().ToString()] = 1;
                    }
                }
            }

            // ... structure it
            Quarevo.Tools.JSONArray cutList = new Quarevo.Tools.JSONArray();
            foreach (KeyValuePair<string, int> pair in cuts)
            {
                Quarevo.Tools.JSONClass cut = new Quarevo.Tools.JSONClass();
                cut.Add("TEXT", new Quarevo.Tools.JSONData("cutList"));
                cut.Add("CUT", new Quarevo.Tools.JSONData(pair.Key));
                cut.Add("COUNT", new Quarevo.Tools.JSONData(pair.Value));
                cutList.Add("ARRAY", cut);
            }

            return cutList;
        }

        //--------------------------------------------------------------------------
        // PROPERTIES
        //--------------------------------------------------------------------------
        public string getName()
        {
            // Drops the first two characters of the runtime type name, so a subclass named WFd400
            // would be named d400; the manager registers and filters consigns under this string.
            return GetType().Name.Substring(2);
        }
    }
}
