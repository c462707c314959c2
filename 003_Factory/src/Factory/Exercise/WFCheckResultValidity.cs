namespace Factory.Exercise {
    /// <summary>
    /// Etat de validité du résultat d'une regle
    /// </summary>
    public enum WFCheckResultValidity {
        
        /**
        * La règle n'a jamais validé un résultat sur l'exercice
        */
        CRV_NONE = 0,

        /**
        * La règle a validé un résultat sur l'exercice
        */
        CRV_VALIDATED = 1,

        /**
         * La règle a rejeté un résultat sur l'exercice
         */
        CRV_REJECTED = 2,

        /**
         * La règle a ignoré un résultat sur l'exercice.
         * Dans ce cas aucun message d'erreur n'est affiché.
         * La validité est maintenue à son état actuel.
         */
        CRV_IGNORED = 3,

        /**
         * La règle a bloqué l'exercice dans un état d'échec.
         * Cet état ne devrait plus changer
         */
        CRV_BLOCKING = 4
    };
}
