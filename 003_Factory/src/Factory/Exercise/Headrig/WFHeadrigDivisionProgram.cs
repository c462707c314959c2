using System.Collections.Generic;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig
{
    /**
     * This class manage a division program.
     */
    public class WFHeadrigDivisionProgram
    {
        private static readonly int C_MAX_COMMANDS_QUANTITY = 30;
        protected const float __SAW_THICKNESS = 0f;

        /// <summary>
        /// Differents operating optimization modes :
        /// - slat value is consigned into mm, saw speed are different depending on mode
        /// - EzyCut manage different modes to optimize speed, but this modes are not used in this version      
        /// </summary>
        public enum WFMode
        {
            WF_FLOTTANT,            // consigns are in mm
            WF_FIXE                 // only one consign given, all others cuts are according to thickness
        }

        protected WFMode mMode;
        protected List<float> mCommands; // also called "table de séquences" dans quarevo.ezy
        protected float mSawThickness; // in mm like quarevo.ezy
        protected bool mIsApplyed;       

        public WFHeadrigDivisionProgram(float pSawThickness)
        {
            mMode = WFMode.WF_FLOTTANT;
            mCommands = new List<float>();

            /// prevent division program error due to a negative cut
            if (pSawThickness < 0)
            {
                // A negative thickness is replaced by 0 so the FIXE sum and the duplication
                // countdown never add a negative gap.
                pSawThickness = __SAW_THICKNESS;                    
            }

            mSawThickness = pSawThickness;
            // Starts as applied, so getCurrentCommand returns 0 until the program is first
            // changed.
            mIsApplyed = true;
        }

        //---------------------------------------------------------------------
        // MODE MANAGER
        //---------------------------------------------------------------------
        public WFMode getMode()
        {
            return mMode;
        }

        /// <summary>
        /// Returns true only when the mode actually changed, and only then marks the program
        /// unapplied.
        /// </summary>
        public bool setMode(WFMode pMode)
        {
            WFMode oldMode = mMode;
            mMode = pMode;

            if (oldMode != mMode)
            {
                onChange();
                return true;
            }

            return false;
        }

        //---------------------------------------------------------------------
        // COMMANDS MANAGER
        //---------------------------------------------------------------------
        public bool addCommand(float pCommand)
        {
            // Zero or negative values and any value past 30 entries are refused with a warning.
            if (pCommand > 0 && (mCommands.Count < C_MAX_COMMANDS_QUANTITY))
            {
                MbLogger.LogInfo("Adding division program command with value " + pCommand + "mm in " + mMode + " mode");
                mCommands.Add(pCommand);
                onChange();
                return true;
            }
            MbLogger.LogWarning("Could not add division program command with value " + pCommand + "mm in " + mMode + " mode");
            return false;
        }

        public int getCommandsQuantity()
        {
            return mCommands.Count;
        }

        public float getFirstCommand()
        {
            if (mCommands.Count > 0)
            {
                return mCommands[0];
            }
            // An empty program reports 0, which addCommand rejects, so duplicating on an empty
            // list adds nothing.
            return 0;
        }

        public float getLastCommand()
        {
            if (mCommands.Count > 0)
            {
                return mCommands[mCommands.Count - 1];
            }
            return 0;
        }

        public void removeFirstCommand()
        {
            if (mCommands.Count > 0)
            {
                onChange();
                mCommands.RemoveAt(0);
            }
        }

        public void removeLastCommand()
        {
            if (mCommands.Count > 0)
            {
                onChange();
                mCommands.RemoveAt(mCommands.Count - 1);
            }
        }

        public void duplicateLastCommand()
        {
            addCommand(getLastCommand());
        }

        /// <summary>
        /// Appends copies of the last width while the log still has room. With diameter 400, last
        /// 100 and thickness 5: 300 left, then 195, 90, -15, so two copies are added.
        /// </summary>
        public void multLastCommand(float pBillonDiameter)
        {
            if (mCommands.Count > 0 && pBillonDiameter > 0)
            {
                // last command
                float lLastCmd = getLastCommand();     

                // dup countdown
                float lCountdown = pBillonDiameter - lLastCmd;                  // on enleve le premier debit, nous reste le diametre sans lui dans le billon

                // dup
                while (lCountdown > 0)
                {
                    // Each repeat uses one width plus one saw kerf.
                    lCountdown -= (mSawThickness + lLastCmd);
                    if (lCountdown > 0)
                    {
                        addCommand(lLastCmd);
                    }
                }
            }
        }        

        public void clear()
        {
            mCommands.Clear();
            onChange();
        }

        //---------------------------------------------------------------------
        // EPURATION : correspond a un usage d'operateur diviseur
        //---------------------------------------------------------------------
        public void onCutStepPerformed(bool pIsCutRef)
        {
            // epuration
            switch (mMode)
            {
                // FLOTTANT consumes from the front; a reference cut keeps the first command.
                case WFMode.WF_FLOTTANT:
                {
                    if (!pIsCutRef)     // HACK: permet de traiter le cas d'un premier debit non ref, mais il est deja effectué
                    {
                        removeFirstCommand();
                    }
                }
                break;
                
                case WFMode.WF_FIXE:
                {
                    // FIXE consumes from the back.
                    removeLastCommand();
                }
                break;

                default:
                {
                    MbLogger.LogError("onCutPerformed: Division mode " + mMode + " not supported!");   
                }
                break;
            }
        }        

        public void onRotateStepPerformed()
        {
        }

        //---------------------------------------------------------------------
        // PROGRAM EXECUTION now returns this already computed value that we follow
        //---------------------------------------------------------------------
        public float getCurrentCommand()
        {
            // only retreive the current command when the code changed
            // to be sure to apply user change without effect when we apply ourself
            // empirically we need to recalculate value in "[HACK] device synchro" section of WFMachine2012.cs
            float lCmd = 0f;
            // Returns a value only while a change is pending; once onApplyed is called it returns
            // 0 until the next change.
            if (!mIsApplyed)
            {
                switch (mMode)
                {                      
                    case WFMode.WF_FLOTTANT:
                        {
                            lCmd = getFirstCommand();
                        }
                        break;

                    case WFMode.WF_FIXE:
                        {
                            // magic: we add the first and the thickness... historic code is doing this...
                            for (int i = 0; i < mCommands.Count; ++i)
                            {
                                lCmd += mCommands[i];
                                if (i < mCommands.Count - 1)
                                {
                                    lCmd += mSawThickness;
                                }
                            }
                        }
                        break;
                }
            }
            
            return lCmd;
        }

        
        /// <summary>
        /// Compact display: widths are truncated to whole mm and a repeat of the previous value
        /// shows as "+", so 27, 27, 50 reads "27+ 50".
        /// </summary>
        public string getText()
        {
            string d = string.Empty;

            int lRepeat = -1;
            foreach (float c in mCommands)
            {
                int s = (int)c;
                if (lRepeat == -1)
                {
                    d += s;
                }
                else
                {
                    if (lRepeat == s)
                    {
                        d += "+";

                    }
                    else
                    {
                        d += " " + s;
                    }
                }

                lRepeat = s;
            }

            return d;
        }

        protected void onChange()
        {
            mIsApplyed = false;
        }

        public void onApplyed()
        {
            mIsApplyed = true;
        }

        public bool isApplyed()
        {
            return mIsApplyed;
        }
    }
}
