using UnityEngine;

public class GUIControllerTutorialChallenge : BravinexGUIController
{
    //===============================================
    // --- Static Vars ---
    //===============================================
  
    private int pasos;
    private int totalPasos = 4;

    public string[] textos  = {"TUTORIAL_CHALLENGE_1","TUTORIAL_CHALLENGE_2","TUTORIAL_CHALLENGE_3","TUTORIAL_CHALLENGE_4"};

    //Solo importa el parentesis Start() y Update() son propios -- Opcional borrar funcion en caso de no querer usarla
    //Se ejecuta al crear la clase, para coger variables que se han tenido que crear durante el Awake()
    public override void CustomStart()
    {
       
    }
      
    //Se ejecuta todos los frames
    public override void CustomUpdate()
	{
       
    }
    
    //===============================================
    // --- On click ---
    //==========================================================================
    //This function is called when an element of the GUI is clicked, element parameter is the name in
    //the hierarchy and in the editor
    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
        // Clicks on load are ignored and do not advance the tutorial.
        if(gameobj == "load")
        {}
        else if(element == "bocadillo")
        {
            pasos ++;

            // After totalPasos clicks on bocadillo the tutorial is marked finished. totalPasos
            // must not exceed the length of textos, or textos[pasos] goes out of range.
            if(pasos >= totalPasos)
            {
                PlayerPrefsEncrypted.SetBool("tutorialChallengefinished", true);
                App.sound.playSound("click");
                base.gameObject.SetActive(false);
                App.main.guiDaily.GetComponent<GUIControllerDaily>().initData();
            }
            else 
            {
                App.sound.playSound("click");
                // pasos is already incremented here, so the first click shows textos[1]; this
                // method never sets textos[0].
                this.gameObject.GetComponent<BravinexGUI>().FindElement("bocadillo").setText(textos[pasos]);
                
            }
        }
    }

    public override void goBack()
    {    
        
    }
}
