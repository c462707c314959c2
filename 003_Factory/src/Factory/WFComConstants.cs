using Factory.Application;
using Quarevo.Locale;
using Quarevo.Logger;
using Quarevo.Vulcan.Object;
using System;
using System.Text.RegularExpressions;

namespace Factory
{
    /// <summary>
    /// This static class contains some constants identifiying the most important Factory native serious game objects regarding the train of thought
    /// within and the pedagogy coded into the simulator.
    /// </summary>
    public static class WFComConstants
    {
        #region simulator ID constants

        //#############################################################
        //-------------------------------------------------------------
        // Id's of most SimulationCentre domains in Quarevo
        //-------------------------------------------------------------

        /// <summary>
        /// <para>Id of the SIMULATOR (not of the simulation !) within the SimulationCentre.</para>
        /// <para>Note : there is just the one simulator so far.</para>
        /// </summary>
        public static readonly string C_SIMULATOR_ID = "WOOD_ED_FACTORY";

        /// <summary>Root pattern of the server's simulator cartography. /!\ Has to match the definitions in the SimulationCentre</summary>
        public static readonly string C_DOM_PATTERN_START = WFComConstants.C_SIMULATOR_ID;

        /// <summary>Pattern marker used in order to address every domain children</summary>
        public static readonly string C_EXEXERCISE_PATTERN_KEY = "_EXERCISES_";

        /// <summary>Pattern marker used in order to address every domain learning variables (score providers)</summary>
        public static readonly string C_LEARNING_VAR_PATTERN_KEY = "_LEARNING_VARS_";

        /// <summary>Pattern marker used in order to address every domain simulation variables</summary>
        public static readonly string C_SIMULATION_VAR_PATTERN_KEY = "_SIMULATION_VARS_";

        /// <summary>Pattern regexp to split complete exercise UIDs</summary>
        public static readonly Regex C_EX_REGEXP = new Regex("^([a-zA-Z0-9 -_]+)\\.([a-zA-Z0-9 -_]+)\\." + WFComConstants.C_EXEXERCISE_PATTERN_KEY + "\\.([a-zA-Z0-9 -_]+)$");

        /// <summary>Id of administrator user on local SimulatorBehaviour</summary>
		public static readonly string C_LOCAL_ADMINISTRATOR_USER_ID = "0";

        /// <summary>Id of domain running HEADRIG_G4 simulation</summary>
        public static readonly string C_DOMAIN_HEADRIG_G4 = WFComConstants.C_DOM_PATTERN_START + ".HEADRIG_G4";

        /// <summary>Id of domain running HEADRIG simulation</summary>
        public static readonly string C_DOMAIN_HEADRIG = WFComConstants.C_DOM_PATTERN_START + ".HEADRIG";

        /// <summary>Id of domain running CANTER simulation</summary>
        public static readonly string C_DOMAIN_CANTER = WFComConstants.C_DOM_PATTERN_START + ".CANTER_LINE";

        /// <summary>Headrig G4 domain</summary>
        public static readonly MbDomain DomainHEADRIG_G4 = new MbDomain(WFComConstants.C_DOMAIN_HEADRIG_G4);

        /// <summary>Headrig G3 domain</summary>
        public static readonly MbDomain DomainHEADRIG = new MbDomain(WFComConstants.C_DOMAIN_HEADRIG);

		/// <summary>CANTER domain</summary>
        public static readonly MbDomain DomainCANTER = new MbDomain(WFComConstants.C_DOMAIN_CANTER);

        #endregion

        #region exercise ID constants

        //-------------------------------------------------------------

        //-------------------------------------------------------------
        // Exercises constants
        //-------------------------------------------------------------

        // HEADRIG EXERCISES

        /// <summary>HEADRIG EXs root pattern</summary>
        public static readonly string C_EXERCISE_HEADRIG_ = WFComConstants.C_DOMAIN_HEADRIG + "." + WFComConstants.C_EXEXERCISE_PATTERN_KEY + ".";

        /// <summary>Id of exercise related to precision of Mono-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_MC_COORD = WFComConstants.C_EXERCISE_HEADRIG_ + "MONO_CUT_COORDINATION";

        /// <summary>Id of exercise related to precision of Bi-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_BC_COORD = WFComConstants.C_EXERCISE_HEADRIG_ + "BI_CUT_COORDINATION";

        /// <summary>Id of exercise related to relevance of Mono-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_MC_REL = WFComConstants.C_EXERCISE_HEADRIG_ + "MONO_CUT_RELEVANCE";

        /// <summary>Id of exercise related to relevance of Bi-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_BC_REL = WFComConstants.C_EXERCISE_HEADRIG_ + "BI_CUT_RELEVANCE";

        /// <summary>Id of exercise related to cadence of Mono-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_MC_CAD = WFComConstants.C_EXERCISE_HEADRIG_ + "MONO_CUT_CADENCE";

        /// <summary>Id of exercise related to cadence of Bi-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_BC_CAD = WFComConstants.C_EXERCISE_HEADRIG_ + "BI_CUT_CADENCE";


        // HEADRIG G4 EXERCISES

        /// <summary>HEADRIG G4 EXs root pattern</summary>
        public static readonly string C_EXERCISE_HEADRIG_G4_ = WFComConstants.C_DOMAIN_HEADRIG_G4 + "." + WFComConstants.C_EXEXERCISE_PATTERN_KEY + ".";

        /// <summary>Id of exercise related to precision of Mono-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_G4_MC_COORD = WFComConstants.C_EXERCISE_HEADRIG_G4_ + "MONO_CUT_COORDINATION";

        /// <summary>Id of exercise related to precision of Bi-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_G4_BC_COORD = WFComConstants.C_EXERCISE_HEADRIG_G4_ + "BI_CUT_COORDINATION";

        /// <summary>Id of exercise related to relevance of Mono-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_G4_MC_REL = WFComConstants.C_EXERCISE_HEADRIG_G4_ + "MONO_CUT_RELEVANCE";

        /// <summary>Id of exercise related to relevance of Bi-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_G4_BC_REL = WFComConstants.C_EXERCISE_HEADRIG_G4_ + "BI_CUT_RELEVANCE";

        /// <summary>Id of exercise related to cadence of Mono-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_G4_MC_CAD = WFComConstants.C_EXERCISE_HEADRIG_G4_ + "MONO_CUT_CADENCE";

        /// <summary>Id of exercise related to cadence of Bi-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_G4_BC_CAD = WFComConstants.C_EXERCISE_HEADRIG_G4_ + "BI_CUT_CADENCE";

        /// <summary>Id of exercise related to order management for Mono-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_G4_MC_ORDER_MANAGEMENT = WFComConstants.C_EXERCISE_HEADRIG_G4_ + "MONO_CUT_PROGRAMMING";

        /// <summary>Id of exercise related to order management for Bi-Cut</summary>
        public static readonly string C_EXERCISE_HEADRIG_G4_BC_ORDER_MANAGEMENT = WFComConstants.C_EXERCISE_HEADRIG_G4_ + "BI_CUT_PROGRAMMING";


        // CANTER EXERCISES

        /// <summary>CANTER EXs root pattern</summary>
        public static readonly string C_EXERCISE_CANTER_ = WFComConstants.C_DOMAIN_CANTER + "." + WFComConstants.C_EXEXERCISE_PATTERN_KEY + ".";

        /// <summary>Id of exercise related to concentration</summary>
        public static readonly string C_EXERCISE_CANTER_CONC = WFComConstants.C_EXERCISE_CANTER_ + "CONCENTRATION";

        /// <summary>Id of exercise related to timing of relevant intervention</summary>
        public static readonly string C_EXERCISE_CANTER_REL = WFComConstants.C_EXERCISE_CANTER_ + "RELEVANCE";

        /// <summary>Id of exercise related to flow control</summary>
        public static readonly string C_EXERCISE_CANTER_FLOW = WFComConstants.C_EXERCISE_CANTER_ + "FLOW_CONTROL";

        #endregion

        #region simulation variables constants

        //-------------------------------------------------------------

        //-------------------------------------------------------------
        // Simulation Variables constants
        //-------------------------------------------------------------

        // HEADRIG G3 SIMULATION VARS

        /// <summary>HEADRIG SIM VARS root pattern</summary>
        public static readonly string C_SIM_VAR_HEADRIG_ = WFComConstants.C_DOMAIN_HEADRIG + "." + WFComConstants.C_SIMULATION_VAR_PATTERN_KEY + ".";

        /// <summary>Id of the simulation variable providing the consign filter</summary>
        public static readonly string C_SIM_VAR_HEADRIG_CONSIGN_FILTER = WFComConstants.C_SIM_VAR_HEADRIG_ + "CONSIGN_FILTER";

        /// <summary>Id of the simulation variable providing the quantity of standard Billons</summary>
        public static readonly string C_SIM_VAR_HEADRIG_BILLON_STD_QUANTITY = WFComConstants.C_SIM_VAR_HEADRIG_ + "BILLON_STD_QUANTITY";

        /// <summary>Id of the simulation variable providing the quantity of humpback Billons</summary>
        public static readonly string C_SIM_VAR_HEADRIG_BILLON_HUMPBACK_QUANTITY = WFComConstants.C_SIM_VAR_HEADRIG_ + "BILLON_HUMPBACK_QUANTITY";

        /// <summary>Id of the simulation variable set to true to activate the provisioning service</summary>
        public static readonly string C_SIM_VAR_HEADRIG_AUTOPILOT_PROVISION = WFComConstants.C_SIM_VAR_HEADRIG_ + "AUTOPILOT_PROVISION";

        /// <summary>Id of the simulation variable set to true to activate the claws</summary>
        public static readonly string C_SIM_VAR_HEADRIG_AUTOPILOT_CLAWS = WFComConstants.C_SIM_VAR_HEADRIG_ + "AUTOPILOT_CLAWS";

        /// <summary>Id of the simulation variable set to true to activate the discharge area</summary>
        public static readonly string C_SIM_VAR_HEADRIG_AUTOPILOT_DISCHARGE_AREA = WFComConstants.C_SIM_VAR_HEADRIG_ + "AUTOPILOT_DISCHARGE_AREA";

        /// <summary>Id of the simulation variable set to true to activate the cart moving</summary>
        public static readonly string C_SIM_VAR_HEADRIG_AUTOPILOT_CART_MOVE = WFComConstants.C_SIM_VAR_HEADRIG_ + "AUTOPILOT_CART_MOVE";

        /// <summary>Id of the simulation variable set to true to activate the blade guide service</summary>
        public static readonly string C_SIM_VAR_HEADRIG_AUTOPILOT_BLADE_GUIDE = WFComConstants.C_SIM_VAR_HEADRIG_ + "AUTOPILOT_BLADE_GUIDE";

        /// <summary>Id of the simulation variable set to true to activate the laser</summary>
        public static readonly string C_SIM_VAR_HEADRIG_LASER_ACTIVATION = WFComConstants.C_SIM_VAR_HEADRIG_ + "LASER_ACTIVATION";

        /// <summary>Id of the simulation variable providing the desired cutter mode (BI_CUT or MONO_CUT)</summary>
        public static readonly string C_SIM_VAR_HEADRIG_CUT_MODE = WFComConstants.C_SIM_VAR_HEADRIG_ + "CUT_MODE";

        /// <summary>Id of the simulation variable providing the desired wood type</summary>
        public static readonly string C_SIM_VAR_HEADRIG_WOOD_TYPE = WFComConstants.C_SIM_VAR_HEADRIG_ + "WOOD_TYPE";


        // HEADRIG G4 SIMULATION VARS

        /// <summary>HEADRIG G4 SIM VARS root pattern</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_ = WFComConstants.C_DOMAIN_HEADRIG_G4 + "." + WFComConstants.C_SIMULATION_VAR_PATTERN_KEY + ".";

        /// <summary>Id of the simulation variable providing the consign filter</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_CONSIGN_FILTER = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "CONSIGN_FILTER";

        /// <summary>Id of the simulation variable providing the quantity of standard Billons</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_BILLON_STD_QUANTITY = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "BILLON_STD_QUANTITY";

        /// <summary>Id of the simulation variable providing the quantity of trap Billons</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_BILLON_TRAP_QUANTITY = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "BILLON_TRAP_QUANTITY";

        /// <summary>Id of the simulation variable providing the quantity of conic Billons</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_BILLON_CONIC_QUANTITY = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "BILLON_CONIC_QUANTITY";

        /// <summary>Id of the simulation variable providing the quantity of humpback Billons</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_BILLON_HUMPBACK_QUANTITY = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "BILLON_HUMPBACK_QUANTITY";

        /// <summary>Id of the simulation variable set to true to activate the provisioning service</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_AUTOPILOT_PROVISION = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "AUTOPILOT_PROVISION";

        /// <summary>Id of the simulation variable set to true to activate the claws</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_AUTOPILOT_CLAWS = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "AUTOPILOT_CLAWS";

        /// <summary>Id of the simulation variable set to true to activate the discharge area</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_AUTOPILOT_DISCHARGE_AREA = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "AUTOPILOT_DISCHARGE_AREA";

        /// <summary>Id of the simulation variable set to true to activate the cart moving</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_AUTOPILOT_CART_MOVE = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "AUTOPILOT_CART_MOVE";

        /// <summary>Id of the simulation variable set to true to activate the blade guide service</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_AUTOPILOT_BLADE_GUIDE = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "AUTOPILOT_BLADE_GUIDE";

        /// <summary>Id of the simulation variable set to true to activate the laser</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_LASER_ACTIVATION = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "LASER_ACTIVATION";

        /// <summary>Id of the simulation variable providing the desired cutter mode (BI_CUT or MONO_CUT)</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_CUT_MODE = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "CUT_MODE";

        /// <summary>Id of the simulation variable providing the desired wood type</summary>
        public static readonly string C_SIM_VAR_HEADRIG_G4_WOOD_TYPE = WFComConstants.C_SIM_VAR_HEADRIG_G4_ + "WOOD_TYPE";


        // CANTER LINE SIMULATION VARS

        /// <summary>CANTER SIM VARS root pattern</summary>
        public static readonly string C_SIM_VAR_CANTER_ = WFComConstants.C_DOMAIN_CANTER + "." + WFComConstants.C_SIMULATION_VAR_PATTERN_KEY + ".";

        /// <summary>Id of the simulation variable providing the quantity of group 1 addressee</summary>
        public static readonly string C_SIM_VAR_CANTER_P1_QUANTITY = WFComConstants.C_SIM_VAR_CANTER_ + "P1_QUANTITY";

        /// <summary>Id of the simulation variable providing the quantity of group 2 addressee</summary>
        public static readonly string C_SIM_VAR_CANTER_P2_QUANTITY = WFComConstants.C_SIM_VAR_CANTER_ + "P2_QUANTITY";

        /// <summary>Id of the simulation variable providing the quantity of group 3 addressee</summary>
        public static readonly string C_SIM_VAR_CANTER_P3_QUANTITY = WFComConstants.C_SIM_VAR_CANTER_ + "P3_QUANTITY";

        /// <summary>Id of the simulation variable providing the quantity of incidents</summary>
        public static readonly string C_SIM_VAR_CANTER_INCIDENT_QUANTITY = WFComConstants.C_SIM_VAR_CANTER_ + "INCIDENT_QUANTITY";

        /// <summary>Id of the simulation variable set to true to signal an incident emitting a sound</summary>
        public static readonly string C_SIM_VAR_CANTER_ECHO_SOUND = WFComConstants.C_SIM_VAR_CANTER_ + "ECHO_SOUND";

        /// <summary>Id of the simulation variable set to true to signal an incident emitting a visual signal</summary>
        public static readonly string C_SIM_VAR_CANTER_ECHO_VISUAL = WFComConstants.C_SIM_VAR_CANTER_ + "ECHO_VISUAL";

        /// <summary>Id of the simulation variable providing the desired wood type</summary>
        public static readonly string C_SIM_VAR_CANTER_WOOD_TYPE = WFComConstants.C_SIM_VAR_CANTER_ + "WOOD_TYPE";

        #endregion

        #region learning variables constants

        //-------------------------------------------------------------

        //-------------------------------------------------------------
        // Learning variables (score providers) constants
        //-------------------------------------------------------------

        // HEADRIG G3 LEARNING VARS

        /// <summary>HEADRIG LEARN VARS root pattern</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_ = WFComConstants.C_DOMAIN_HEADRIG + "." + WFComConstants.C_LEARNING_VAR_PATTERN_KEY + ".";

        /// <summary>Id of learning variable providing the manipulation error rate</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_ERR_MANIP = WFComConstants.C_LEARN_VAR_HEADRIG_ + "ERR_MANIP";

        /// <summary>Id of learning variable providing the cart speed</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_CART_SPEED = WFComConstants.C_LEARN_VAR_HEADRIG_ + "CART_SPEED";

        /// <summary>Id of learning variable providing the achievement rate</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_ACHIEVEMENT_RATE = WFComConstants.C_LEARN_VAR_HEADRIG_ + "ACHIEVEMENT_RATE";

        /// <summary>Id of learning variable providing the Billon orientation score</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_BILLON_ORIENTATION = WFComConstants.C_LEARN_VAR_HEADRIG_ + "BILLON_ORIENTATION";

        ///<summary> Id of learning variable providing the cutting time during the day</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_SAWING_OFF_DURATION = WFComConstants.C_LEARN_VAR_HEADRIG_ + "SAWING_OFF_DURATION";


        // HEADRIG G4 LEARNING VARS

        /// <summary>HEADRIG G4 LEARN VARS root pattern</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_G4_ = WFComConstants.C_DOMAIN_HEADRIG_G4 + "." + WFComConstants.C_LEARNING_VAR_PATTERN_KEY + ".";

        /// <summary>Id of learning variable providing the manipulation error rate</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_G4_ERR_MANIP = WFComConstants.C_LEARN_VAR_HEADRIG_G4_ + "ERR_MANIP";

        /// <summary>Id of learning variable providing the cart speed</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_G4_CART_SPEED = WFComConstants.C_LEARN_VAR_HEADRIG_G4_ + "CART_SPEED";

        /// <summary>Id of learning variable providing the achievement rate</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_G4_ACHIEVEMENT_RATE = WFComConstants.C_LEARN_VAR_HEADRIG_G4_ + "ACHIEVEMENT_RATE";

        /// <summary>Id of learning variable providing the Billon orientation score</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_G4_BILLON_ORIENTATION = WFComConstants.C_LEARN_VAR_HEADRIG_G4_ + "BILLON_ORIENTATION";

        ///<summary> Id of learning variable providing the cutting time during the day</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_G4_SAWING_OFF_DURATION = WFComConstants.C_LEARN_VAR_HEADRIG_G4_ + "SAWING_OFF_DURATION";

        /// <summary>Id of learning variable providing the final yield</summary>
        public static readonly string C_LEARN_VAR_HEADRIG_G4_YIELD = WFComConstants.C_LEARN_VAR_HEADRIG_G4_ + "YIELD";


        // CANTER LINE LEARNING VARS

        /// <summary>CANTER LEARN VARS root pattern</summary>
        public static readonly string C_LEARN_VAR_CANTER_ = WFComConstants.C_DOMAIN_CANTER + "." + WFComConstants.C_LEARNING_VAR_PATTERN_KEY + ".";

        /// <summary>Id of learning variable providing the flow</summary>
        public static readonly string C_LEARN_VAR_CANTER_FLOW = WFComConstants.C_LEARN_VAR_CANTER_ + "FLOW";

        /// <summary>Id of learning variable providing the reaction time</summary>
        public static readonly string C_LEARN_VAR_CANTER_REACTION_TIME = WFComConstants.C_LEARN_VAR_CANTER_ + "REACTION_TIME";

        /// <summary>Id of learning variable providing the resolution time</summary>
        public static readonly string C_LEARN_VAR_CANTER_RESOLUTION_TIME = WFComConstants.C_LEARN_VAR_CANTER_ + "RESOLUTION_TIME";

        /// <summary>Id of learning variable providing the Billon orientation score</summary>
        public static readonly string C_LEARN_VAR_CANTER_BILLON_ORIENTATION = WFComConstants.C_LEARN_VAR_CANTER_ + "BILLON_ORIENTATION";

        #endregion

        #region show off exercise id constants

        //-------------------------------------------------------------
        //-------------------------------------------------------------
        // Constants to identify the exercise used for the default darts scenario
        //-------------------------------------------------------------

        /// <summary>Used in order to identify the first part of the default darts scenario from the exercise UI</summary>
        public static readonly string C_SHOW_OFF_EXERCISE_1_HEADRIG = WFComConstants.C_EXERCISE_HEADRIG_BC_REL;

        /// <summary>Used in order to identify the second part of the default darts scenario from the exercise UI</summary>
        public static readonly string C_SHOW_OFF_EXERCISE_2_HEADRIG = WFComConstants.C_EXERCISE_HEADRIG_MC_REL;

        /// <summary>Used in order to identify the first part level of the default darts scenario from the exercise UI, value identical for the two exercise first parts</summary>
        public static readonly string C_SHOW_OFF_EXERCISE_LEVEL_HEADRIG = MbExerciseLevel.BEGINNER.ToString();

        /// <summary>Used in order to identify the step to skip to launch just the right begining to show off simulation</summary>
        public static readonly string C_SHOW_OFF_STEP_HEADRIG = WFComConstants.C_DOMAIN_HEADRIG + "._STEPS_.ESRO";

        /// <summary>Used in order to identify the first part of the default darts scenario from the exercise UI</summary>
        public static readonly string C_SHOW_OFF_EXERCISE_1_CANTER_CONC = WFComConstants.C_EXERCISE_CANTER_CONC;

        /// <summary>Used in order to identify the first part level of the default darts scenario from the exercise UI</summary>
        public static readonly string C_SHOW_OFF_EXERCISE_LEVEL_CANTER = MbExerciseLevel.BEGINNER.ToString();

        /// <summary>Used in order to identify the step to skip to launch just the right begining to show off simulation</summary>
        public static readonly string C_SHOW_OFF_STEP_CANTER = WFComConstants.C_DOMAIN_CANTER + "._STEPS_.T";

        #endregion

        /// <summary>
        /// <para>Expect an exercise session and extract the Simulator UID from its UID, leaving pSimulatorId untouched otherwise.</para>
        /// <para>Precisely expect an UID with 4 parts dof format DOM.SUBDOM.exercises.EX_UID
        /// So simulator id is the first segment, second segment is used in order to stamp the domain on wich to work on.</para>
        /// </summary>
        /// <param name="pExercise">the exercise session</param>
        /// <param name="pSimulatorId">the simulator id located in its UID</param>
        public static void ExtractSimulatorIdFromExercise(MbExercise pExercise, ref string pSimulatorId)
        {
            // The match needs four dot-separated segments, with the exercise marker as the third
            // one. For example, "WOOD_ED_FACTORY.HEADRIG._EXERCISES_.MONO_CUT_RELEVANCE" gives
            // group 1 = "WOOD_ED_FACTORY", group 2 = "HEADRIG" and group 3 = "MONO_CUT_RELEVANCE".
            // Regex.Match throws on a null input, so the exercise must carry a UId.
            if (C_EX_REGEXP.Match(pExercise.UId) is Match exMatch && exMatch.Success)
            {
                // Only the first group is written back. When the UId does not match, the caller's
                // value stays as it was, so callers should set a default before the call.
                pSimulatorId = exMatch.Groups[1].Value;
            }
        }

        /// <summary>
        /// <para>Take care of the localized information about local user name presentation.</para>
        /// <para>The administrator user name will be filled up from the locale.</para>
        /// </summary>
        /// <param name="pUser">the user to get the name of</param>
        /// <param name="pLocale">localizer to get translated values</param>
        /// <returns>the translated user name</returns>
        public static string TranslateLocalUserName(MbUser pUser, MbLocale pLocale)
        {
            // Every user except the local administrator keeps the FullName as stored.
            string localName = pUser.FullName;

            // checks if local user is administrator
            if (pUser.isLocal() && pUser.Id == WFComConstants.C_LOCAL_ADMINISTRATOR_USER_ID)
            {
                // The local administrator's stored name is replaced by the localized entry, so the
                // shown name follows the user's language. Both conditions are needed: a remote
                // user with Id "0" keeps its FullName.
                localName = pLocale.getValue("administratorUserName");
            }

            // Whatever the locale returns for the key is passed on unchanged.
            return localName;
        }

        /// <summary>
        /// <para>Depending on use case : work on an headrig G4 exercise session or a headrig G3 exercise session or a canter exercise session.</para>
        /// <para>Return the header cut mode correspnding to this concerned exercise.</para>
        /// </summary>
        /// <param name="pExercise">current exercise</param>
        /// <returns>the cut mode</returns>
        public static WFCutterType GetCutModeForUI(MbExercise pExercise)
        {
            // HeadrigG3
            if (pExercise.Domain.UId == WFComConstants.C_DOMAIN_HEADRIG)
            {
                // This branch is chosen by comparing with the domain UId, not the exercise UId, so
                // each machine reads its cut mode under its own simulation variable prefix.
                return WFComConstants.Headrig.GetCutMode(pExercise.SimulationVars);
            }
            // HeadrigG4
            else if (pExercise.Domain.UId == WFComConstants.C_DOMAIN_HEADRIG_G4)
            {
                // The G4 reader looks up the G4-prefixed CUT_MODE key. A G4 exercise read through
                // the G3 reader would never find its value and would always get BI_CUT.
                return WFComConstants.HeadrigG4.GetCutMode(pExercise.SimulationVars);
            }
            // Canter
            else if (pExercise.Domain.UId == WFComConstants.C_DOMAIN_CANTER)
            {
                // Canter cut mode is always AUTO
                return WFComConstants.Canter.GetCutMode(pExercise.SimulationVars);
            }
            else
            {
                // The domain comparison is exact and case-sensitive on the full UId. Any other
                // domain, including a prefix variant, lands here.
                MbLogger.LogError("Cut mode could not be deduced from the exercise domain " + pExercise.Domain.UId);
            }

            // Reached only for an unknown domain, after the error is logged. The UI then falls
            // back to BI_CUT, which is the same default the headrig readers use for an unknown
            // mode.
            return WFCutterType.BI_CUT;
        }

        /// <summary>
        /// Get specific SimVar from the pSimVar set and try to cast it to a wboard wood type listed in wgame constants.
        /// </summary>
        /// <param name="pSimVar">concerned SimVar set</param>
        /// <param name="pSimVarUID">the choosen wood type</param>
        /// <returns>the wboard wood type wanted</returns>
        public static WFBillonParameters.WFWoodType GetExerciseWoodTypeOverride(MbSimulationVarSet pSimVar, string pSimVarUID)
        {
            // Parsing ignores case, so "oak" and "OAK" give the same member. An empty or missing
            // value falls back to "" and always fails to parse. Enum.TryParse also accepts a
            // numeric string and returns that number cast to the enum, even when no member has
            // that value.
            if (Enum.TryParse(pSimVar.getStringValueByUId(pSimVarUID, ""), true, out WFBillonParameters.WFWoodType woodType))
            {
                return woodType;
            }

            // The value is read a second time only to build the message, so the log shows the raw
            // string that failed to parse. Callers get NOT_SPECIFIED rather than an exception and
            // must handle that member.
            MbLogger.LogError("Could not cast \"" + pSimVar.getStringValueByUId(pSimVarUID, "") + "\" to an existing wood type enum value !");
            return WFBillonParameters.WFWoodType.NOT_SPECIFIED;
        }

        /// <summary>
        /// Specific simulator constants found in the HEADRIG exercises simulation var set (from simulation centre sir file : see Server/maindata/sir_saves/last/WOOD_ED_FACTORY.sir)
        /// </summary>
        public static class Headrig
        {
            /// <summary>
            /// Expect the exercise simvarset to find a particular cut mode.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>desired cut mode</returns>
            public static WFCutterType GetCutMode(MbSimulationVarSet pSimVar)
            {
                // A missing key gives "". The match is case-sensitive, so anything other than
                // exactly "BI_CUT" or "MONO_CUT" falls to the default.
                switch (pSimVar.getStringValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_CUT_MODE, ""))
                {
                    // compare with javadoc in CutMode class of Factory simulation center java part
                    case "BI_CUT":
                        return WFCutterType.BI_CUT;
                    case "MONO_CUT":
                        return WFCutterType.MONO_CUT;
                    // Empty, unknown or differently cased values all map to BI_CUT, so an exercise
                    // without a cut mode still runs.
                    default:
                        // covered case : UNKNOWN
                        return WFCutterType.BI_CUT;
                }
            }

            /// <summary>
            /// Expect the exercise simvarset to find laser activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>laser activation (not considering actual button state)</returns>
            public static bool GetLaserActivation(MbSimulationVarSet pSimVar)
            {
                // A missing variable means the laser is off. The value reflects the exercise
                // setting only, not the button state during play.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_LASER_ACTIVATION, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find cart moving auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotMoveCart(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives false, so the cart stays under manual control unless
                // the exercise enables it.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_CART_MOVE, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find blade guide auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotBladeGuide(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives false, so blade guide automation is off by default.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_BLADE_GUIDE, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find discharge area auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotDischargeArea(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives false, so the discharge area is handled manually by
                // default.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_DISCHARGE_AREA, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find claws auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotClaws(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives false, so claw automation is off by default.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_CLAWS, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find provisioning auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotProvision(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives false, so provisioning is manual by default.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_PROVISION, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find quantity of standard wood blocks.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Wood quantity</returns>
            public static int GetBillonStandardQuantity(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives 0 standard logs. The value is passed on as read, with
                // no check on its range.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_BILLON_STD_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find quantity of humpback wood blocks.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Wood quantity</returns>
            public static int GetBillonHumpbackQuantity(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives 0 humpback logs. The G3 set has no trap or conic
                // quantities.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_BILLON_HUMPBACK_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find consign order.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Consign order</returns>
            public static string GetConsignOrder(MbSimulationVarSet pSimVar)
            {
                // A missing filter gives an empty string, so callers must treat "" as no consign
                // filter.
                return pSimVar.getStringValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_CONSIGN_FILTER, "");
            }

            /// <summary>
            /// Expect the exercise simvarset to find wood type.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>wood type</returns>
            public static WFBillonParameters.WFWoodType GetExerciseWoodTypeOverride(MbSimulationVarSet pSimVar)
            {
                // Delegates with the G3 wood type key. An unparsable value is logged and becomes
                // NOT_SPECIFIED.
                return WFComConstants.GetExerciseWoodTypeOverride(pSimVar, WFComConstants.C_SIM_VAR_HEADRIG_WOOD_TYPE);
            }
        }

        /// <summary>
        /// Specific simulator constants found in the HEADRIG_G4 exercises simulation var set (from simulation centre sir file : see Server/maindata/sir_saves/last/WOOD_ED_FACTORY.sir)
        /// </summary>
        public static class HeadrigG4
        {
            /// <summary>
            /// Expect the exercise simvarset to find a particular cut mode.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>desired cut mode</returns>
            public static WFCutterType GetCutMode(MbSimulationVarSet pSimVar)
            {
                // Same mapping as the G3 reader, but with the G4-prefixed key. The matching is
                // exact and case-sensitive, and a missing key gives "".
                switch (pSimVar.getStringValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_CUT_MODE, ""))
                {
                    // compare with javadoc in CutMode class of Factory simulation center java part
                    case "BI_CUT":
                        return WFCutterType.BI_CUT;
                    case "MONO_CUT":
                        return WFCutterType.MONO_CUT;
                    // Empty, unknown or differently cased values all map to BI_CUT.
                    default:
                        // covered case : UNKNOWN
                        return WFCutterType.BI_CUT;
                }
            }

            /// <summary>
            /// Expect the exercise simvarset to find laser activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>laser activation (not considering actual button state)</returns>
            public static bool GetLaserActivation(MbSimulationVarSet pSimVar)
            {
                // G4 key. A missing variable means the laser is off, regardless of the button
                // state.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_LASER_ACTIVATION, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find cart moving auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotMoveCart(MbSimulationVarSet pSimVar)
            {
                // G4 key. A missing variable gives false, so the cart is manual by default.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_AUTOPILOT_CART_MOVE, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find blade guide auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotBladeGuide(MbSimulationVarSet pSimVar)
            {
                // G4 key. A missing variable gives false.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_AUTOPILOT_BLADE_GUIDE, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find discharge area auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotDischargeArea(MbSimulationVarSet pSimVar)
            {
                // G4 key. A missing variable gives false.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_AUTOPILOT_DISCHARGE_AREA, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find claws auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotClaws(MbSimulationVarSet pSimVar)
            {
                // G4 key. A missing variable gives false.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_AUTOPILOT_CLAWS, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find provisioning auto activation data.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>boolean value (false if not found)</returns>
            public static bool GetAutopilotProvision(MbSimulationVarSet pSimVar)
            {
                // G4 key. A missing variable gives false.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_AUTOPILOT_PROVISION, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find quantity of trap wood blocks.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Wood quantity</returns>
            public static int GetBillonTrapQuantity(MbSimulationVarSet pSimVar)
            {
                // Trap logs exist only in the G4 set. A missing variable gives 0.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_BILLON_TRAP_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find quantity of standard wood blocks.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Wood quantity</returns>
            public static int GetBillonStandardQuantity(MbSimulationVarSet pSimVar)
            {
                // G4 key. A missing variable gives 0 standard logs.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_BILLON_STD_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find quantity of conic wood blocks.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Wood quantity</returns>
            public static int GetBillonConicQuantity(MbSimulationVarSet pSimVar)
            {
                // Conic logs exist only in the G4 set. A missing variable gives 0.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_BILLON_CONIC_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find quantity of humpback wood blocks.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Wood quantity</returns>
            public static int GetBillonHumpbackQuantity(MbSimulationVarSet pSimVar)
            {
                // G4 key. A missing variable gives 0 humpback logs.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_BILLON_HUMPBACK_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find consign order.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Consign order</returns>
            public static string GetConsignOrder(MbSimulationVarSet pSimVar)
            {
                // G4 key. A missing filter gives an empty string.
                return pSimVar.getStringValueByUId(WFComConstants.C_SIM_VAR_HEADRIG_G4_CONSIGN_FILTER, "");
            }

            /// <summary>
            /// Expect the exercise simvarset to find wood type.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>wood type</returns>
            public static WFBillonParameters.WFWoodType GetExerciseWoodTypeOverride(MbSimulationVarSet pSimVar)
            {
                // Delegates with the G4 wood type key. An unparsable value is logged and becomes
                // NOT_SPECIFIED.
                return WFComConstants.GetExerciseWoodTypeOverride(pSimVar, WFComConstants.C_SIM_VAR_HEADRIG_G4_WOOD_TYPE);
            }
        }

        /// <summary>
        /// Specific simulator constants found in the CANTERLINE exercises simulation var set (from simulation centre sir file : see Server/maindata/sir_saves/last/WOOD_ED_FACTORY.sir)
        /// </summary>
        public static class Canter
        {
            /// <summary>
            /// The simulation variable set is not read here. The canter line has no cut mode
            /// variable and always reports AUTO_CUT, whatever the exercise contains.
            /// </summary>
            public static WFCutterType GetCutMode(MbSimulationVarSet pSimVar)
            {
                // This is the only place AUTO_CUT comes from. The headrig readers can only return
                // BI_CUT or MONO_CUT.
                return WFCutterType.AUTO_CUT;
            }
            /// <summary>
            /// Expect the exercise simvarset to find quantity of incidents.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Incident quantity</returns>
            public static int GetIncidentQuantity(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives 0 incidents. The value is passed on without a range
                // check.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_CANTER_INCIDENT_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find quantity of wooden Billon P1.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Wood quantity</returns>
            public static int GetP1Quantity(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives 0 logs for group 1.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_CANTER_P1_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find quantity of wooden Billon P2.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Wood quantity</returns>
            public static int GetP2Quantity(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives 0 logs for group 2.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_CANTER_P2_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find quantity of wooden Billon P3.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Wood quantity</returns>
            public static int GetP3Quantity(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives 0 logs for group 3.
                return pSimVar.getIntValueByUId(WFComConstants.C_SIM_VAR_CANTER_P3_QUANTITY, 0);
            }

            /// <summary>
            /// Expect the exercise simvarset to find echo ECHO_SOUND.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Status of the choice</returns>
            public static bool GetEchoSound(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives false, so incidents give no sound signal by default.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_CANTER_ECHO_SOUND, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find echo ECHO_VISUAL.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>Status of the choice</returns>
            public static bool GetEchoVisual(MbSimulationVarSet pSimVar)
            {
                // A missing variable gives false, so incidents give no visual signal by default.
                return pSimVar.getBoolValueByUId(WFComConstants.C_SIM_VAR_CANTER_ECHO_VISUAL, false);
            }

            /// <summary>
            /// Expect the exercise simvarset to find wood type.
            /// </summary>
            /// <param name="pSimVar">exercise simvar set</param>
            /// <returns>wood type</returns>
            public static WFBillonParameters.WFWoodType GetExerciseWoodTypeOverride(MbSimulationVarSet pSimVar)
            {
                // Delegates with the canter wood type key. An unparsable value is logged and
                // becomes NOT_SPECIFIED.
                return WFComConstants.GetExerciseWoodTypeOverride(pSimVar, WFComConstants.C_SIM_VAR_CANTER_WOOD_TYPE);
            }
        }
    }
}
