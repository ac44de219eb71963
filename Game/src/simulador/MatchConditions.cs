/*
 * Chainable condition on a current and a previous state. reset sets resultado to true, and each
 * check ANDs in one equality, so reset().currentStateIs(a).lastStateIs(b) is true only when both
 * match.
 */
namespace simulador {
    public class MatchConditions {
        public int current_state;
        public int last_state;

        public bool resultado = true;

        public MatchConditions(int current_state , int last_state ) {
            this.resultado = true;
            this.current_state = current_state;
            this.last_state = last_state;
        }

        public virtual MatchConditions reset(){
            resultado = true;
            return this;
        }

        public virtual MatchConditions currentStateIs(int state){
            this.resultado = resultado && (this.current_state == state);
            return this;
        }

        public virtual MatchConditions lastStateIs(int state){
            this.resultado = resultado && (this.last_state == state);
            return this;
        }
    }
}
