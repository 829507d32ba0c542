/*
 * Lets the player aim two consumable powers, Sunburn and Neighbors, at the path. A tap on a
 * power's tk2dUIItem puts that power into targeting mode, swaps its icon to the on sprite and
 * subscribes its update method to GameManager.Updates. A second tap, or a tap on the other power,
 * cancels it, so at most one mode is active. While targeting, each update turns a mouse press into
 * a point with ClickOnArea; a valid point spends one charge from GameManager, spawns the power
 * through Spawner, resets the icon, plays a sound and unsubscribes. Awake makes the latest
 * instance the shared one.
 */
using UnityEngine;

public class SpecialPowers : MonoBehaviour
{
    public static SpecialPowers instance;

    /// <summary>
    /// Vector2.zero here means no target has been chosen; the point is reset to zero after each
    /// spawn.
    /// </summary>
    private Vector2 sunburnPoint;
    private Vector2 neighborsPoint;

    private bool waitingForSunburnClick;
    private bool waitingForNeighborsClick;

    /// <summary>
    /// Set by the click check and consumed later in the same update call, which spends the charge
    /// and spawns the power.
    /// </summary>
    private bool createSunburn;
    private bool createNeighbors;

    /// <summary>
    /// Remembered from the last tap so the icon can be switched off later; Close_Sunburn and
    /// Close_Neighbors need it to be set already.
    /// </summary>
    private tk2dUIItem sunburnUIItem;
    private tk2dUIItem neighborsUIItem;

    void Awake()
    {
        instance = this;
    }

    public void ClickOn_Sunburn(tk2dUIItem item)
    {
        // Closing the other power first keeps only one targeting mode active.
        if (waitingForNeighborsClick)
        {
            Close_Neighbors();
        }

        // Stored even when no charges are left; in that case nothing else happens and the icon is
        // not changed.
        sunburnUIItem = item;
        if (GameManager.instance.SunBurns > 0)
        {
            // Toggle: the first tap starts targeting, and the next tap on the same button cancels
            // it.
            if (!waitingForSunburnClick)
            {
                waitingForSunburnClick = true;
                sunburnUIItem.GetComponent<tk2dSprite>().SetSprite("Sunburn_game_icon_on");
                GameManager.Updates += SunBurnUpdate;
            }
            else
            {
                sunburnUIItem.GetComponent<tk2dSprite>().SetSprite("Sunburn_game_icon_off");
                waitingForSunburnClick = false;
                GameManager.Updates -= SunBurnUpdate;
            }
        }
    }

    void Close_Sunburn()
    {
        sunburnUIItem.GetComponent<tk2dSprite>().SetSprite("Sunburn_game_icon_off");
        waitingForSunburnClick = false;
        GameManager.Updates -= SunBurnUpdate;
    }

    /// <summary>
    /// Called only while neighbors targeting is active, so neighborsUIItem is already set by then.
    /// </summary>
    void Close_Neighbors()
    {
        neighborsUIItem.GetComponent<tk2dSprite>().SetSprite("icons_neighbour game icon off");
        waitingForNeighborsClick = false;
        GameManager.Updates -= NeighborsUpdate;
    }

    public void ClickOn_Neighbors(tk2dUIItem item)
    {
        if (waitingForSunburnClick)
        {
            Close_Sunburn();
        }

        neighborsUIItem = item;
        if (GameManager.instance.Neighbors > 0)
        {
            if (!waitingForNeighborsClick)
            {
                waitingForNeighborsClick = true;
                neighborsUIItem.GetComponent<tk2dSprite>().SetSprite("icons_neighbour game icon on");
                GameManager.Updates += NeighborsUpdate;

            }
            else
            {
                neighborsUIItem.GetComponent<tk2dSprite>().SetSprite("icons_neighbour game icon off");
                waitingForNeighborsClick = false;
                GameManager.Updates -= NeighborsUpdate;
            }
        }
    }
    #region Updates

    void SunBurnUpdate()
    {
        // Responds to a press of mouse button 0. If ClickOnArea returns Vector2.zero, targeting
        // stays on so the player can try again.
        if (waitingForSunburnClick && Input.GetMouseButtonDown(0))
        {
            if ((sunburnPoint = ClickOnArea()) != Vector2.zero)
            {
                createSunburn = true;
                waitingForSunburnClick = false;
            }
        }
        if (createSunburn)
        {
            createSunburn = false;
            // A charge is spent only after a valid point, never on a cancelled or missed tap.
            GameManager.instance.SunBurns--;
            Sunburn sunBurn = Spawner.Spawn("SunBurn", sunburnPoint, Quaternion.identity).GetComponent<Sunburn>();
            sunburnUIItem.GetComponent<tk2dSprite>().SetSprite("Sunburn_game_icon_off");
            sunBurn.Init();
            SoundManager.instance.PlaySound("Sunbeam (Strong)");
            GameManager.Updates -= SunBurnUpdate;
            // Unsubscribes after one spawn, so targeting again needs another tap on the button.
            sunburnPoint = Vector2.zero;
        }
    }

    void NeighborsUpdate()
    {
        if (waitingForNeighborsClick && Input.GetMouseButtonDown(0))
        {
            if ((neighborsPoint = ClickOnArea()) != Vector2.zero)
            {
                createNeighbors = true;
                waitingForNeighborsClick = false;
            }
        }

        if (createNeighbors)
        {
            createNeighbors = false;
            GameManager.instance.Neighbors--;
            NeighborsParent neighbors = Spawner.Spawn("Neighbors", neighborsPoint, Quaternion.identity).GetComponent<NeighborsParent>();
            neighborsUIItem.GetComponent<tk2dSprite>().SetSprite("icons_neighbour game icon off");
            neighbors.Init();

            // Random.Range with ints excludes the upper bound, so it returns 0 or 1 and each sword
            // sound has an even chance.
            if (Random.Range(0, 2) == 1)
            {
                SoundManager.instance.PlaySound("Swords 11");
            }
            else
            {
                SoundManager.instance.PlaySound("Swords 12");
            }
            
            GameManager.Updates -= NeighborsUpdate;
            neighborsPoint = Vector2.zero;
        }
    }
    #endregion

    Vector2 ClickOnArea()
    {
        // Starts as Vector2.zero, the no-target result, which is returned unless a path hit is
        // found.
        Vector2 resultPoint = Vector2.zero;

        //Pevent the place the sunbeam over the menu (Return Vector2.zero).
        Plane playPlane = new Plane(transform.forward, transform.position); //Plane where the spells can be placed

        // The first pass uses the GUI camera. The mouse ray meets the plane, the point is moved
        // one unit toward negative z, and a 2D raycast of length 10 looks for GUI-layer colliders;
        // any hit means the tap was on the menu.
        Ray ray1 = tk2DGUICameraReference.cameraInstance.camera.ScreenPointToRay(Input.mousePosition);
        
        float distance1;
        if(playPlane.Raycast(ray1, out distance1))
        {
            Vector3 displacementPoint = ray1.GetPoint(distance1);
            displacementPoint.z -= 1;

            RaycastHit2D[] hits = Physics2D.RaycastAll(displacementPoint, transform.forward, 10f);
            foreach(RaycastHit2D hit in hits)
            {
                if(hit.collider.gameObject.layer == Constants.Layers.GUI_LAYER)
                {
                    return Vector2.zero;
                }
            }
        }

        // The second pass uses the game camera in the same way and keeps a hit on the PATH layer;
        // if several path colliders are hit, the last one in the array wins.
        Ray ray2 = tk2DGameCameraReference.cameraInstance.camera.ScreenPointToRay(Input.mousePosition);

        float distance2;
        if (playPlane.Raycast(ray2, out distance2))
        {
            Vector3 displacementPoint = ray2.GetPoint(distance2);
            displacementPoint.z -= 1;

            RaycastHit2D[] hits = Physics2D.RaycastAll(displacementPoint, transform.forward, 10f);

            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider.gameObject.layer == Constants.Layers.PATH)
                {
                    resultPoint = hit.point;
                }
            }
        }
        // Zero when the plane was missed or no path collider was hit.
        return resultPoint;
    }
}
