/*
 * Builds a level-selection menu by sizing a GridLayoutGroup and its parent ScrollRect for one of
 * four layouts. It then clones one button per level, using the level count from GameManager. Each
 * button is shown locked or with its earned stars, and clicking it stores the level and switches
 * the game state. While a next or previous flag is set through the two setters, Update moves the
 * horizontal scrollbar. InitLevelSelection can be called again, because it destroys earlier items
 * first, and it resets the scrollbars a moment after the items are built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



[RequireComponent(typeof(GridLayoutGroup))]
public class LevelSelectionManager : MonoBehaviour
{
    /// <summary>
    /// Chooses how InitLevelSelection arranges items: the GRID modes wrap into several columns or
    /// rows, while HORIZONTAL and VERTICAL keep a single row or a single column.
    /// </summary>
    public enum e_diposition
    {        
        GRID_VERTICAL,
        GRID_HORIZONTAL,
        HORIZONTAL,
        VERTICAL
    };

    public e_diposition disposition = e_diposition.HORIZONTAL;

    public GridLayoutGroup.Axis StartAxis;
    
    public RectOffset  padding;

    /// <summary>
    /// Column count used only in GRID_VERTICAL; with 10 levels and 3 columns the grid gets 4 rows.
    /// </summary>
    public int NbColumnForGridVertical = 3;
    /// <summary>
    /// Row count used only in GRID_HORIZONTAL, where it also sets the content height.
    /// </summary>
    public int NbRowForGridHorizontal = 3;

    public GameObject itemPrefab;

    public Scrollbar ScrollBarHorizontalComponent;
    public Scrollbar ScrollBarVerticalComponent;

    /// <summary>
    /// Applied to every grid cell and used in all the size sums, so a zero size gives content with
    /// no width or height.
    /// </summary>
    public Vector2 CellSize = Vector2.zero;

    private int itemCount;  
    private GridLayoutGroup glg;

    private Vector2 spaceBetween = Vector2.zero;
    private Image savedButtonImage;
    private Sprite lockButtonImage;
    /// <summary>
    /// Holds the clones made by the last CreateItems, so the next InitLevelSelection can destroy
    /// them.
    /// </summary>
    private List<GameObject> itemsList = new List<GameObject>();

    /// <summary>
    /// Set from outside; while true, Update advances the horizontal scrollbar once per frame.
    /// </summary>
    private bool _isPressingNextLevel;
    public   void SetPressingNextLevel(bool on)
    {
        _isPressingNextLevel = on;

    }
    private bool _isPressingPrevLevel;
    public void SetPressingPrevLevel(bool on)
    {
        _isPressingPrevLevel = on;

    }

    void Update()
    {
        // Next wins when both flags are set; each frame moves 0.05, so a full sweep from 0 to 1
        // takes about 20 frames.
        if (_isPressingNextLevel) { HorizontalScrollBarForward(); }
        else if(_isPressingPrevLevel) { HorizontalScrollBarBackward(); }

    }
    public void InitLevelSelection()
    {
        
        // Destroy only takes effect at the end of the frame, so clearing the list is what keeps a
        // second call from mixing old and new items.
        foreach (GameObject item in itemsList)
            Destroy(item);
        itemsList.Clear();
        
          
        itemCount = GameManager.instance.NbLevel;
        glg = gameObject.GetComponent<GridLayoutGroup>();

        // The grid must sit directly under the object holding the ScrollRect, since that parent's
        // component is read and toggled per layout.
        Transform parentObj = transform.parent;

        ScrollRect scrollrect = parentObj.GetComponent<ScrollRect>();

        RectTransform rtGridTransform = gameObject.GetComponent<RectTransform>();
        float cellWidth = CellSize.x;
        float cellHeight = CellSize.y;
        float totalWidth = 0f;
        float totalHeight = 0f;

        // Spacing is taken from the GridLayoutGroup's own setting, while cell size, start axis and
        // padding are pushed from this component's fields.
        spaceBetween = glg.spacing;

        glg.cellSize = CellSize;
        glg.startAxis = StartAxis;
        glg.padding = padding;

        if (disposition == e_diposition.HORIZONTAL)
        {
            scrollrect.vertical = false;
            scrollrect.horizontal = true;

            glg.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            glg.constraintCount = 1;

            // Example: cells 100 wide, spacing 10 and 12 levels give 1320, so the content
            // stretches 660 to each side of its anchors.
            totalWidth = (cellWidth + spaceBetween.x) * itemCount;

            rtGridTransform.offsetMin = new Vector2(-totalWidth / 2, rtGridTransform.offsetMin.y);
            rtGridTransform.offsetMax = new Vector2(totalWidth / 2, rtGridTransform.offsetMax.y);
        }
        else if (disposition == e_diposition.VERTICAL)
        {
            scrollrect.vertical = true;
            scrollrect.horizontal = false;

            glg.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            glg.constraintCount = 1;

            totalWidth = (cellWidth + spaceBetween.x);
            totalHeight = itemCount * (cellHeight + spaceBetween.y);

            // Width covers one cell plus spacing and extends left from the right anchor edge;
            // height is split evenly above and below the centre.
            rtGridTransform.offsetMin = new Vector2(-totalWidth, -totalHeight / 2);
            rtGridTransform.offsetMax = new Vector2(0, totalHeight / 2);

        }
        else if (disposition == e_diposition.GRID_VERTICAL)
        {
            scrollrect.vertical = true;
            scrollrect.horizontal = false;

            glg.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            glg.constraintCount = NbColumnForGridVertical;

            totalWidth = (cellWidth + spaceBetween.x) * NbColumnForGridVertical;
            // Integer ceiling division of items by columns: 10 items and 3 columns give (10 + 2) /
            // 3 = 4 rows, each cell height plus spacing tall.
            totalHeight = ((itemCount + NbColumnForGridVertical - 1) / NbColumnForGridVertical) * (cellHeight + spaceBetween.y);


            rtGridTransform.offsetMin = new Vector2(-totalWidth, -totalHeight / 2);
            rtGridTransform.offsetMax = new Vector2(0, totalHeight / 2);
        }
        else if (disposition == e_diposition.GRID_HORIZONTAL)
        {
            scrollrect.vertical = false;
            scrollrect.horizontal = true;

            glg.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            glg.constraintCount = NbRowForGridHorizontal;
            glg.childAlignment = TextAnchor.MiddleCenter;

            // Column count is the ceiling of items over rows, so 10 items over 3 rows give 4
            // columns; each column adds cell width, spacing and both horizontal paddings.
            totalWidth = (((cellWidth + spaceBetween.x) + glg.padding.left + glg.padding.right) * ((itemCount + NbRowForGridHorizontal - 1) / NbRowForGridHorizontal));
            totalHeight = NbRowForGridHorizontal * (cellHeight + spaceBetween.y);
            rtGridTransform.offsetMin = new Vector2(-totalWidth, -totalHeight / 2);
            rtGridTransform.offsetMax = new Vector2(0, totalHeight / 2);
        }
        

        // Items are created after the sizing, so the layout group places them in the resized
        // content.
        CreateItems();
        // Invoke looks the method up by its name, so renaming ResetScrollBar silently stops this
        // reset.
        Invoke("ResetScrollBar", .01f);


    }

    private void CreateItems()
    {
        List<Transform> listTransformStars = new List<Transform>();

        List<Transform> listTransformStarsOK = new List<Transform>();


        for (int i = 0; i < itemCount; i++)
        {
            // Copied into a fresh local on each pass, so every click listener captures its own
            // 1-based level number rather than the shared loop counter.
            int levelId = i + 1;

            GameObject itemPrefabClone = Instantiate(itemPrefab) as GameObject;
            itemPrefabClone.name = "level" + i;

            Transform t = itemPrefabClone.transform;

            Button button = t.GetComponent<Button>();
            Image buttonImage = t.GetComponent<Image>();
            savedButtonImage = buttonImage;
            
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => { LaunchLevel(levelId); });


            // If the resource is missing, lockButtonImage keeps whatever sprite it already holds.
            Texture2D texture = Resources.Load("lockImage") as Texture2D;
            if (texture != null)
            {
                lockButtonImage = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            

            //Find the title text in the current item prefab, and set it.
            Transform levelTitle = t.FindChild("LevelTitle");
            Text levelText = levelTitle.GetComponent<Text>();
            levelText.text = "" + levelId;


            
            listTransformStars.Clear();
            listTransformStarsOK.Clear();

            // Only direct children named exactly Star or StarOK are collected; deeper descendants
            // are ignored.
            foreach (Transform child in t)
            {
                if (child.name == "Star")
                    listTransformStars.Add(child);
                else if (child.name == "StarOK")
                    listTransformStarsOK.Add(child);
            }

            // A level is locked only when its entry exists and equals 0; levels past the end of
            // UnlockedLevels are treated as unlocked.
            if (i < GameManager.instance.UnlockedLevels.Length && GameManager.instance.UnlockedLevels[i] == 0)
            {
                //This item is a locked level.
                foreach (Transform transformStar in listTransformStars)
                    transformStar.gameObject.SetActive(false);
                foreach (Transform transformStarOK in listTransformStarsOK)
                    transformStarOK.gameObject.SetActive(false);

                button.interactable = false;

                buttonImage.sprite = lockButtonImage;
            }
            else
            {
                //We activate white stars.
                foreach (Transform transformStar in listTransformStars)
                    transformStar.gameObject.SetActive(true);

                //We inactive gold stars according to in-game stars.
                foreach (Transform transformStarOK in listTransformStarsOK)
                    transformStarOK.gameObject.SetActive(false);

                // The first levelStars StarOK children, in hierarchy order, are turned on; a value
                // of 2 lights the first two gold stars and leaves the rest off.
                int levelStars = GameManager.instance.LevelStars[i];

                Debug.Log("levelstars : " + levelStars);
                for (int k = 0; k < levelStars; k++)
                {
                    listTransformStarsOK[k].gameObject.SetActive(true);
                    Debug.Log("starok : " + k );
                }

                //Enable the button component
                button.interactable = true;

                //Set a normal frame.
                buttonImage.sprite = savedButtonImage.sprite;
            }

            // Passing false keeps the prefab's local layout values instead of its world position,
            // so the grid can place it.
            itemPrefabClone.transform.SetParent(gameObject.transform, false);
            itemsList.Add(itemPrefabClone);
            

        }
    }       

    public void LaunchLevel(int id)
    {
        // The level id is stored before the state change, so the next state can read which level
        // to start.
        GameManager.instance.CurrentLevel = id;
        GameManager.instance.ChangeGameState("ControlMenu");
    }
	
    public void HorizontalScrollBarForward() 
    {
        // Adds 0.05 and clamps at 1, the top of a Scrollbar's 0 to 1 range.
        ScrollBarHorizontalComponent.value += 0.05f;
        if (ScrollBarHorizontalComponent.value > 1)
        {
            ScrollBarHorizontalComponent.value = 1;
        }
    }

    public void HorizontalScrollBarBackward()
    {
        ScrollBarHorizontalComponent.value -= 0.05f;
        if (ScrollBarHorizontalComponent.value < 0)
        {
            ScrollBarHorizontalComponent.value = 0;
        }
    }

    public void ResetScrollBar() 
    {
        // With default scrollbar directions, horizontal 0 is the left end and vertical 1 is the
        // top, so the first items are shown.
        ScrollBarHorizontalComponent.value = 0;
        ScrollBarVerticalComponent.value = 1;
    }

	
	
}
