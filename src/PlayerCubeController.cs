/*
 * Handles the grid squares the player's trigger touches. Green squares step through an eight-note
 * scale sequence, red squares restart it, purple ones start slipping and black ones toggle the
 * player between above and beneath the grid. Finishing all eight notes adds a set to the score and
 * menu.timeToAdd seconds to the timer. It also raises doreset, which makes squares flagged isgreen
 * restore their green sprite. Arrow input only rotates the cube, while SquareController reads
 * slipping to keep sliding the grid and writes lastdirection.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCubeController : MonoBehaviour
{
    /// <summary>
    /// Eight note prefabs, played in order by the index i.
    /// </summary>
    public GameObject[] Scale = new GameObject[8];
    public GameObject redparticles;
    public GameObject inparticles;
    public GameObject outparticles;
    public timerScript timer;
    public int CompletedScales;
    public GameObject Highportalsound;
    public GameObject Lowerportalsound;
    public bool justcompletedscale;
    public int lastdirection;
    public int SpaceIDX;
    public int SpaceIDY;
    public GameObject pshewpref;
    public bool slipping;
    public SpriteRenderer spriterenderer;
    public bool underneath;
    public int i;
    /// <summary>
    /// Fixed steps left before the next slip sound can spawn.
    /// </summary>
    public int g = 5;
    public GameObject ResetScale;
    public bool doreset;
    public PuzzleMakerController puzzler;
    public bool bounce;
    public  SetsScoreCounterScript score;
    public MenuControllerScript menu;
     

    private void OnTriggerEnter2D(Collider2D collision)
    {

        Debug.LogError("you hit something");
        



        // Squares share the puzzle maker's sprite array, so a match with spritenest[1] finds
        // squares still showing green. Touches made beneath the grid are ignored here.
        if(collision.GetComponent<SpriteRenderer>().sprite == puzzler.spritenest[1] && underneath == false)
        {
            // The first green square touched after a completed set loses its isgreen flag, so
            // later doreset passes do not restore it.
            if (justcompletedscale == true)
            {
                justcompletedscale = false;

                collision.GetComponent<SquareController>().isgreen = false;

            }
            if (i >= 0 && i <= 7)
            {
                doreset = false;
            }
            Destroy(Instantiate(Scale[i]), 0.75f);
            i = i+1;
            // Worked case: with i at 7 the eighth note plays and i becomes 8. It then wraps to 0,
            // scores one set and adds menu.timeToAdd seconds.
            if(i >= 8)
            {
                i = 0;
                score.SetsComplete = score.SetsComplete+1;
                justcompletedscale = true;
                timer.currentTime = timer.currentTime + menu.timeToAdd;


                timer.completedscales = timer.completedscales + 1;

                doreset = true;

            }
            // The sprite swap stops this square from matching the green test again until doreset
            // restores it.
            collision.GetComponent<SpriteRenderer>().sprite =  puzzler.spritenest[0];
        }
        if (collision.GetComponent<Animator>().GetBool("IsRed") == true && underneath == false)
        {
             
            // The particles are parented to the red square. The sequence restarts at the first
            // note, and doreset brings back the green squares.
            Destroy(Instantiate(redparticles,collision.transform.position,collision.transform.rotation,collision.transform), 1f);
            i = 0;


            Destroy(Instantiate(ResetScale), 0.75f);
            doreset = true;
        }

        if (collision.GetComponent<Animator>().GetBool("IsPurple") == true)
        {
            Debug.LogError("Slip");
            slipping = true;
        } else if(collision.GetComponent<Animator>().GetBool("IsBlack") == true){
            
                // Black squares act as portals. Entering from above hides the player and starts
                // slipping; entering from beneath shows the player again and stops slipping.
                if (underneath == false)
                {

                Destroy(Instantiate(inparticles,collision.transform.position,collision.transform.rotation, collision.transform), 1f);

                Destroy(Instantiate(Lowerportalsound), 0.75f);

                slipping = true;
                    underneath = true;
                    spriterenderer.color = Color.clear;

                }
                else
                {
                Destroy(Instantiate(outparticles, collision.transform.position, collision.transform.rotation, collision.transform), 1f);

                Destroy(Instantiate(Highportalsound), 0.75f);
                    slipping = false;
                    underneath = false;
                    spriterenderer.color = Color.white;
                }
           
         
           }
            else
            {
            // Any other square stops the slide, unless bounce is set, in which case bounce is
            // cleared instead.
            if (underneath == false)
            {
                
                if (bounce == false)
                {
                    slipping = false;
                }
                else
                {
                    bounce = false;
                }
                spriterenderer.color = Color.white;
            }
            
        }
     
       
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

     

    // Update is called once per frame
    void Update()
    {
        if (Input.GetAxisRaw("Horizontal") < 0)
        {

            transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0, 0, 90));
        }
        if (Input.GetAxisRaw("Horizontal") > 0)
        {
           transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0, 0, 270));
        }
        if (Input.GetAxisRaw("Vertical") < 0)
        {
            transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0, 0, 180));
        }
        if (Input.GetAxisRaw("Vertical") > 0)
        {
            transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0, 0, 0));
        }
        
    }
     
    private void FixedUpdate()
    {
        // Between spawns g runs 2, 1, 0, -1, so while the player slips above ground a slip sound
        // spawns every third fixed step. The first spawn waits for g to fall from 5.
        g--;
        if (slipping == true && underneath == false && g < 0)
        {

            g = 2;
            Destroy(Instantiate(pshewpref), 0.5f);
        }
    }
}
