/*
 * Turns an exercise variation into a runnable exercise according to its domain: headrig, headrig
 * G4 or canter. For each domain it checks the license and loads the station configuration from the
 * file name the context provides, using a default station if loading fails. It then reads the cut
 * mode from the simulation variables, loads the tool's sounds from a configuration section, and
 * builds a tool and an exercise context. Only the listed exercise UIDs yield an exercise; every
 * other path logs an error and returns null, so callers must check for null.
 */
using Quarevo.Exercise;
using Quarevo.Logger;
using Quarevo.Sound;
using Quarevo.Vulcan.Object;
using Factory.Application;

namespace Factory.Exercise
{
    using CanterTool = Factory.Exercise.Canter.WFCanterTool;
    using CanterExercise = Factory.Exercise.Canter.WFCanterExercise;
    using CanterStation = Factory.StationConfig.WFCanterStationConfig;


    public static class WFExerciseFactory
    {
        public static WFExercise BuildExerciseFromDatas(MbExerciseVariation pExercise, WFSimulatorContext pContext)
        {
            // Check Domain
            if (pExercise.Domain.UId == WFComConstants.C_DOMAIN_HEADRIG)
            {
                // The license check comes before any loading, so an unlicensed exercise triggers
                // no station or sound loading.
                if (pContext.getLicenseManager().hasRight(pExercise))
                {
                    // Load's result is read straight through its Station property.
                    WFSimulatorStationHeadrig lStation = StationConfig.WFHeadrigStationConfig.Load(pContext.getConfFileNameHeadrig()).Station;
                    // A null station only logs an error; a default-constructed station takes its
                    // place so the tool can still be built.
                    if (lStation == null)
                    {
                        MbLogger.LogError("Fail to load HEADRIG station configuration (" + pContext.getConfFileNameHeadrig() + ") !");
                        lStation = new WFSimulatorStationHeadrig();
                    }


                    // The cut mode is read from the exercise's simulation variables through this
                    // domain's constants helper.
                    WFCutterType lCutMode = WFComConstants.Headrig.GetCutMode(pExercise.SimulationVars);
                    // Sounds come from the configuration section named after the tool name plus
                    // _Sound. They are loaded into the context's sound manager before the tool is
                    // built, and the tool receives that same manager.
                    pContext.getSoundManager().loadSoundsFromConfigurationKeys(pContext.getConfManager().getSectionValues(Headrig.WFHeadrigTool.C_EXO_TOOL_NAME + "_Sound"));

                    // The headrig tool takes the sound manager, cut mode, station and
                    // configuration. The context gets the exercise, that tool, and the simulator's
                    // configuration, network link and sound manager.
                    WFExerciseContext lContext = new WFExerciseContext(pExercise, new Headrig.WFHeadrigTool(pContext.getSoundManager(), lCutMode, lStation, pContext.getConfManager()),
                                            pContext.getConfManager(), pContext.getNetworkLink(), pContext.getSoundManager());

                    // Coordinates exercises
                    if (pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_BC_COORD ||
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_MC_COORD ||

                        // Cad exercises
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_BC_CAD ||
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_MC_CAD ||

                        // Relation exercises
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_BC_REL ||
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_MC_REL)

                        return new Headrig.WFHeadrigExercise(lContext);
                    else
                        MbLogger.LogError("Exercise kind " + pExercise.UId + " currently not implemented");
                }
                else
                {
                    // Reached when the domain matched but the license check failed.
                    MbLogger.LogError("You don't have rights for exercise " + pExercise.UId);
                }
            }
            else if (pExercise.Domain.UId == WFComConstants.C_DOMAIN_HEADRIG_G4)
            {
                if (pContext.getLicenseManager().hasRight(pExercise))
                {
                    // Follows the same flow as the headrig branch, using the G4 configuration file
                    // and station type.
                    WFSimulatorStationHeadrigG4 lStation = StationConfig.WFHeadrigG4StationConfig.Load(pContext.getConfFileNameHeadrigG4()).Station;
                    if (lStation == null)
                    {
                        MbLogger.LogError("Fail to load HEADRIG_G4 station configuration (" + pContext.getConfFileNameHeadrigG4() + ") !");
                        lStation = new WFSimulatorStationHeadrigG4();
                    }

                    WFCutterType lCutMode = WFComConstants.HeadrigG4.GetCutMode(pExercise.SimulationVars);
                    // Order management is switched on only for the two order-management UIDs. The
                    // tool also receives the exercise level.
                    bool lOrderManagement = pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_BC_ORDER_MANAGEMENT || pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_MC_ORDER_MANAGEMENT;
                    pContext.getSoundManager().loadSoundsFromConfigurationKeys(pContext.getConfManager().getSectionValues(HeadrigG4.WFHeadrigG4Tool.C_EXO_TOOL_NAME + "_Sound"));

                    WFExerciseContext lContext = new WFExerciseContext(pExercise, new HeadrigG4.WFHeadrigG4Tool(pContext.getSoundManager(), lCutMode, lStation, pContext.getConfManager(), lOrderManagement, pExercise.Level),
                                            pContext.getConfManager(), pContext.getNetworkLink(), pContext.getSoundManager());

                    // Coordinates exercises
                    if (pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_BC_COORD ||
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_MC_COORD ||

                        // Cad exercises
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_BC_CAD ||
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_MC_CAD ||

                        // Relation exercises
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_BC_REL ||
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_MC_REL ||

                        // Order management
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_BC_ORDER_MANAGEMENT ||
                        pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_MC_ORDER_MANAGEMENT)

                        return new HeadrigG4.WFHeadrigG4Exercise(lContext);
                    else
                        MbLogger.LogError("Exercise kind " + pExercise.UId + " currently not implemented");
                }
                else
                {
                    MbLogger.LogError("You don't have rights for exercise " + pExercise.UId);
                }
            }
            else if (pExercise.Domain.UId == WFComConstants.C_DOMAIN_CANTER)
            {
                // The canter branch follows the same order, but its tool takes only the cut mode,
                // station and sound manager, without the configuration.
                if (pContext.getLicenseManager().hasRight(pExercise))
                {
                    // Get station configuration
                    WFSimulatorStationCanter lStation = CanterStation.Load(pContext.getConfFileNameCanter()).Station;
                    // As in the other domains, a null canter station is logged and replaced by a
                    // default one.
                    if (lStation == null)
                    {
                        MbLogger.LogError("Fail to load CANTER station configuration (" + pContext.getConfFileNameCanter() + ") !");
                        lStation = new WFSimulatorStationCanter();
                    }

                    // Cutting mode
                    WFCutterType lCutMode = WFComConstants.Canter.GetCutMode(pExercise.SimulationVars);

                    // Sounds parsing
                    pContext.getSoundManager().loadSoundsFromConfigurationKeys(pContext.getConfManager().getSectionValues(CanterTool.C_EXO_TOOL_NAME + "_Sound"));

                    // Retrieve tools
                    WFExerciseContext lContext = new WFExerciseContext(pExercise, new CanterTool(lCutMode, lStation, pContext.getSoundManager()),
                                            pContext.getConfManager(), pContext.getNetworkLink(), pContext.getSoundManager());
                    // Get context and start exercise
                    if (pExercise.UId == WFComConstants.C_EXERCISE_CANTER_CONC ||
                        pExercise.UId == WFComConstants.C_EXERCISE_CANTER_REL  ||
                        pExercise.UId == WFComConstants.C_EXERCISE_CANTER_FLOW)
                        return new CanterExercise(lContext);
                    else
                        MbLogger.LogError("Exercise kind " + pExercise.UId + " currently not implemented");
                }
                else
                {
                    MbLogger.LogError("You don't have rights for exercise " + pExercise.UId);
                }
            }
            else
            {
                // An unknown domain ends here and logs the same rights message as a failed license
                // check.
                MbLogger.LogError("You don't have rights for exercise " + pExercise.UId);
            }
            // Every branch that did not return an exercise falls through to null.
            return null;
        }

    }
}
