using System;

namespace Factory.Application{
    /// <summary>
    /// Type d'evenement à destination des régles d'exercices
    /// </summary>
    public enum WFEventSender {
        /// <summary>
        /// The values are explicit, 0 to 4, so they do not shift if members are reordered.
        /// </summary>
        DIVISION = 0,
        JOY_LEFT = 1,
        JOY_RIGHT = 2,
        PEDAL = 3,
        INTERNAL = 4,
    }
}
