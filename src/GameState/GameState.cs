namespace NORDERIA.GameState
{
    public enum TimeState
    {
        /*
         * Tiempo disponible por ser de los primeros días
        */
        Normal,

        /*
         * Decremento de tiempo.
         * El jefe (y ahora el resto de sus compañeros) hablan excesivamente
         * Provocando un aceleramiento de la atiguación del chaval.
        */
        Warning,

        /*
         * Jefe y sus compañeros chafaron los tiempos
         * Chaval no pudo soportar la excesiva carga de tiempo
         * Chaval cesado, Game Over
        */
        Expired
    }

    public enum ChavalMood{
        /*
         * Chaval feliz y contento, energico, rebosa productividad
        */
        High,

        /*
         * Chaval se comporta con normalidad.
         * Ni ha hablado de más, ni tampoco se ha atrevido a contester al jefe y sus compañeros. 
        */
        Balance,

        /*
         * Chaval agotado, justo antes de malestar
         * Su productividad ha bajado, se le nota cansado y agotado.
         * Ha empezado a hablar con bastante libertad y no de los temas que mete el jefe
         * El jefe pilla al chaval en medio de una parrafada y empeorará las cosas si se repite.
        */
        Down,
        
        /*
         * Chaval notablemente bajo de tiempo.
         * Se queda bloqueado en reuniones incluso corrigiendo al jefe y sus compañeros
         * No responde bajo ningún estímulo, parece una estatua, tiene que parecer que sea un caso irreversible.
         * El cambio debe ser rotundo a lo anterior dialogo.
        */
        HurryUp
    }
    
    public enum CursorType { Pause, Action, Perceive, Talk }
}
