using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Test para hacer un replay del match
/// </summary>
public class testball : MonoBehaviour
{
	private int index;
	private float time;
	public float[,] datos;

	// Use this for initialization
	private void Start ()
	{
	    
	}

    // Update is called once per frame
    private void Update ()
    {
        // Reads the row picked on the previous frame, so the ball shows the earlier sample. Column
        // 2 becomes height (raised by 3), and columns 0 and 1 are shifted by -500 and -680.
        Vector3 pos = new Vector3(datos[index,0] - 500, datos[index,2] + 3, datos[index,1]-680);
        time+=Time.deltaTime;

        // Samples are spaced at 40 per second, so 0.5 s of play selects row 20; past the last row
        // the ball stays on it.
        index = Mathf.Min((int)Mathf.Floor(time * 40), datos.GetLength(0) - 1);

        transform.position = pos;
    }
}
