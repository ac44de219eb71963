
namespace simulador {
    /// <summary>
    /// A player's line, as the demarcacion of the match input numbers it (1 is the keeper).
    /// </summary>
    public class DemarcacionType {
        public const int DEF = 2;
        public const int MED = 3;
        public const int DEL = 4;
    }
}
