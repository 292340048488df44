/*
 * Builds the playing grid once, on the first Update. It fills a size-by-size array with square
 * prefabs at whole-unit positions and hands each square its references and grid IDs. Setting
 * doneassigning then lets the squares start choosing colors, and a coroutine enables the player
 * cube two seconds of scaled time later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PuzzleMakerController : MonoBehaviour
{
    public static int size = 15;
    public GameObject PlayerCube;
    public bool doneassigning;
    /// <summary>
    /// The dimensions come from the static size when the object is constructed.
    /// </summary>
    public GameObject[,] squarenest = new GameObject[size,size];
    public Vector2[,] squarepositions = new Vector2[size,size];
    public Sprite[] spritenest = new Sprite[6];
    public GameObject SquarePref;
    public PuzzleMakerController self;
    public int nonstaticsize;

    public int i;
    public int e;
    public bool startDelay = true;

    public int XIDassigning;
    public int YIDassigning;

    public MenuControllerScript menu;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (startDelay == true)
        {
            startDelay = false;
            // Squares read this instance copy of size to wrap their positions.
            nonstaticsize = size;
            StartCoroutine(wait());
            for (i = 0; i <= size - 1; i++)
            {
                for (e = 0; e <= size - 1; e++)
                {
                    // Index i maps to x = i + 1, so a size of 15 fills x and y from 1 to 15.
                    squarepositions[i, e] = new Vector2(i + 1, e + 1);
                    squarenest[i, e] = Instantiate(SquarePref, new Vector3(squarepositions[i, e].x, squarepositions[i, e].y, 0), Quaternion.identity);

                   

                    // getref must run before the square's first Update, which dereferences the
                    // player cube.
                    squarenest[i, e].GetComponent<SquareController>().getref(self, spritenest,PlayerCube.GetComponent<PlayerCubeController>(), PlayerCube.transform, menu);

                    squarenest[i, e].GetComponent<SquareController>().SquareIDX = XIDassigning;
                    squarenest[i, e].GetComponent<SquareController>().SquareIDY = YIDassigning;




                    YIDassigning++;

                }
                
                e = 0;
                YIDassigning = 0;
                XIDassigning++;
            }
            doneassigning = true;
        }
    }

    public IEnumerator wait()
    {
        // WaitForSeconds counts scaled time, so while timeScale is 0 the player stays inactive.
        yield return new WaitForSeconds(2);
        PlayerCube.SetActive(true);
    }

}
