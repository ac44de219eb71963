/*
 * Base for game scenes: each turn, procesarNextTurno runs the subclass's update steps in a fixed
 * order, but only while the scene hasn't ended and the global state is running.
 */
namespace simulador
{
  public abstract class Scene
  {
    public bool end_scene;

    public abstract void updateState();
    public abstract void updateInput();
    public abstract void updateAI();
    public abstract void updatePhysics();
    public abstract void updateAnimations();

    public Scene()
    {
        
    }

    /// <summary>
    /// Overrides must still clear end_scene, or procesarNextTurno skips every turn.
    /// </summary>
    public virtual void startScene()
    {
        end_scene = false;
    }

    public void procesarNextTurno()
    {
      if (!end_scene && GameStates.mState == GameStates.STATE_RUNNING)
      {
        Sounds.reset ();
        updateState ();
        updateInput ();
        updateAI ();
        updatePhysics ();
        updateAnimations ();
      }
    }
  }
}
