/*
 * Each grid square moves itself on key presses or direction calls, so the whole grid slides under
 * a player cube that stays put. Squares wrap around the grid edges. Once the puzzle maker finishes
 * building, each square flickers through random sprites and then settles on one. A red, black or
 * purple result sets an animator flag that PlayerCubeController reads on contact. Moves repeat
 * while the player is slipping, and the player's doreset flag restores green squares.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SquareController : MonoBehaviour
{
    public Sprite[] sprnest = new Sprite[5];
    public PlayerCubeController playercube;
    public Transform playerTransform;
    public bool haspicked;
    public bool ispiece;
    public int SquareIDX;
    public int SquareIDY;
    public int SquareIDcolor;
    public bool isgreen;
    public PuzzleMakerController puzzlemaker;
    public SpriteRenderer spriterenderer;
    /// <summary>
    /// Fixed steps left in the random flicker before the sprite is settled.
    /// </summary>
    public int i = 50;

    public int tempID;

    public bool moving;

    /// <summary>
    /// Seconds waited between the ten 0.1-unit steps of one move.
    /// </summary>
    public float movespeed = 0.01f;
    public bool switchedOffScreen = true;

    public bool switchedOffScreenLoopStopper;
    public int modeCooldown = 300;
    public int modeCooldownMemory = 300;

    public Animator animator;

    public bool isblack;
    public bool isred;
    public bool ispurple;

    public GameObject self;
    MenuControllerScript menu;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // While doreset is set, squares that settled green are reset to the green sprite each
        // frame, which undoes the player's swap to the used sprite.
        if (playercube.doreset == true && isgreen == true)
        {
            spriterenderer.sprite = sprnest[1];
        }

        // Wraps the square to the opposite edge. With size 15, a square at x 0 moves to 15 and one
        // at x 16 moves to 1, so positions stay within 1 to size.
        if (transform.position.x <= 0)
        {
            transform.position += new Vector3(puzzlemaker.nonstaticsize,0,0);
        }
        if (transform.position.x >= puzzlemaker.nonstaticsize + 1)
        {
            transform.position -= new Vector3(puzzlemaker.nonstaticsize, 0, 0);
        }
        if (transform.position.y <= 0)
        {
            transform.position += new Vector3(0,puzzlemaker.nonstaticsize, 0);
        }
        if (transform.position.y >= puzzlemaker.nonstaticsize + 1)
        {
            transform.position -= new Vector3(0, puzzlemaker.nonstaticsize, 0);
        }

        // Each square handles the key on its own and ignores it while its own move runs. D shifts
        // squares toward negative x, so the grid slides opposite to the pressed direction.
        if (Input.GetKeyDown(KeyCode.D) && moving ==false)
            {
            StartCoroutine(PressedD());
            // lastdirection codes are 1 for W, 2 for D, 3 for S and 4 for A.
            playercube.lastdirection = 2;
            }
        if (Input.GetKeyDown(KeyCode.A) && moving == false)
        {
            StartCoroutine(PressedA());
            playercube.lastdirection =4;
        }
        if (Input.GetKeyDown(KeyCode.W) && moving == false)
        {
            StartCoroutine(PressedW());
            playercube.lastdirection = 1;
        }
        if (Input.GetKeyDown(KeyCode.S) && moving == false)
        {
            StartCoroutine(PressedS());
            playercube.lastdirection = 3;
        }
    }

    /// <summary>
    /// Same moves and direction codes as the key handlers, for callers outside Update.
    /// </summary>
    public void GoRight()
    {
        if (moving == false)
        {
            StartCoroutine(PressedD());
            playercube.lastdirection = 2;
        }
    }
    public void GoLeft()
    {
        if (moving == false)
        {
            StartCoroutine(PressedA());
            playercube.lastdirection = 4;
        }
    }
    public void GoUp()
    {
        if (moving == false)
        {
            StartCoroutine(PressedW());
        playercube.lastdirection = 1;
    }
    }
    public void GoDown()
    {
        if (moving == false)
        {
            StartCoroutine(PressedS());
            playercube.lastdirection = 3;
        }
     }

    public IEnumerator PressedD()
    {
        moving = true;
        // One pass is ten 0.1 steps, one unit in total. The do-while repeats whole units while the
        // player is slipping, so a slide ends on a unit boundary after slipping clears.
        do
        {
            for (int i = 10; i > 0; i--)
            {
                transform.position += new Vector3(-0.1f, 0, 0);
                yield return new WaitForSeconds(movespeed);
            }
        }
        while (playercube.slipping == true);
        moving = false;


    }
    public IEnumerator PressedA()
    {
        moving = true;
        do
        {
            for (int i = 10; i > 0; i--)
            {
                transform.position += new Vector3(0.1f, 0, 0);
                yield return new WaitForSeconds(movespeed);
            }
        } while (playercube.slipping == true);
        moving = false;




    }
    public IEnumerator PressedW()
    {
        moving = true;
        do
        {
            for (int i = 10; i > 0; i--)
            {
                transform.position += new Vector3(0, -0.1f, 0);
                yield return new WaitForSeconds(movespeed);
            }
        } while (playercube.slipping == true);
        moving = false;


    }
    public IEnumerator PressedS()
    {
        moving = true;
        do
        {
          
            for (int i = 10; i > 0; i--)
            {
                transform.position += new Vector3(0, 0.1f, 0);
                yield return new WaitForSeconds(movespeed);
            }
        } while (playercube.slipping == true);
        moving = false;
        // After a downward-key move the IDs are refreshed from the position, truncated to whole
        // numbers.
        SquareIDX = (int)transform.position.x;
        SquareIDY = (int)transform.position.y;

    }
    private void FixedUpdate()
    {
        if(puzzlemaker.doneassigning == true)
        {
            if(haspicked == false)
            {
                i = i - 1;
                // The float result is truncated to a sprite index. Each fixed step shows a new
                // random sprite until i reaches 0.
                tempID = (int)Random.Range(0.0f, 5.0f);

                spriterenderer.sprite = sprnest[tempID];
                if ( i <= 0)
                {
                   
                    haspicked = true;
                    SquareIDcolor = tempID;
                    // The last pick decides the kind: index 1 sets isgreen, 2 red, 3 purple and 4
                    // black. Any index other than 2, 3 or 4, green included, disables the
                    // animator.
                    if (spriterenderer.sprite == sprnest[1])
                    {
                        isgreen = true;
                     
                    }
                    if (spriterenderer.sprite == sprnest[2])
                    {
                        animator.enabled = true;
                        isred = true;
                        animator.SetBool("IsRed", true);
                        animator.SetBool("IsBlack", false);
                        animator.SetBool("IsPurple", false);
                    }
                    else if (spriterenderer.sprite == sprnest[4])
                    {
                        animator.enabled = true;
                        isblack = true;
                        animator.SetBool("IsBlack", true);
                        animator.SetBool("IsRed", false);
                        animator.SetBool("IsPurple", false);
                    }
                    else if (spriterenderer.sprite == sprnest[3])
                    {
                        animator.enabled = true;
                        ispurple = true;
                        animator.SetBool("IsBlack", false);
                        animator.SetBool("IsRed", false);
                        animator.SetBool("IsPurple", true);
                    }
                    else
                    {
                        animator.enabled = false;
                    }
                }
               

                

            }
        }
    }

    public void PickColor()
    {
        
    }

    /// <summary>
    /// The puzzle maker calls this right after instantiating the square. The sprite array is passed
    /// by reference, so sprite comparisons against sprnest or the maker's spritenest match the same
    /// objects.
    /// </summary>
    public void getref(PuzzleMakerController temppuzzlemaker, Sprite[] spritenest, PlayerCubeController tempplayercube, Transform playertransform, MenuControllerScript menucontroller)
    {
        puzzlemaker = temppuzzlemaker;
        sprnest = spritenest;
        playercube = tempplayercube;
        playerTransform = playertransform;
        menu = menucontroller; 
    }
}
