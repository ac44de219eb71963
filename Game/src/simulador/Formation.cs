using System.Xml;

namespace simulador {
    /// <summary>
    /// A &lt;formation&gt; of the match input. positions holds the 11 position ids ([0] the keeper);
    /// posiciones is the board [row 0..6][column 0..4][player 0..9][x, y] in grid units, given
    /// as 700 numbers in that order.
    /// </summary>
    public class Formation {
        public int id;
        public int[] positions;
        public int[][][][] posiciones;

        public static Formation parse(XmlElement node) {
            Formation f = new Formation();
            f.id = ParseXML.getAttributeInt(node, "id");
            string[] ids = ParseXML.getAttributeString(node, "positions").Split(',');
            f.positions = new int[ids.Length];
            for (int i = 0; i < ids.Length; i++) {
                f.positions[i] = int.Parse(ids[i]);
            }
            string[] board = ParseXML.getAttributeString(node, "posiciones").Split(',');
            int n = 0;
            f.posiciones = new int[7][][][];
            for (int row = 0; row < 7; row++) {
                f.posiciones[row] = new int[5][][];
                for (int col = 0; col < 5; col++) {
                    f.posiciones[row][col] = new int[10][];
                    for (int p = 0; p < 10; p++) {
                        f.posiciones[row][col][p] = new int[] { int.Parse(board[n]), int.Parse(board[n + 1]) };
                        n += 2;
                    }
                }
            }
            return f;
        }
    }
}
