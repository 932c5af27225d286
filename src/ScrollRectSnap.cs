/*
 * Runs a horizontal slideshow. Setup clones one image and one bullet per Param entry and lays the
 * images side by side; Update then eases the panel so the target image sits at the center marker.
 * Auto-slide advances every countdown seconds, Next/Previous buttons and StartDrag/EndDrag choose
 * targets, and with loop on, images far from center jump a full strip width to wrap around.
 * minImageNum is the shared target index: GoToImage sets it and clears targetNearestImg until
 * LerpToImage arrives. On reaching the last image the confirm button's text is swapped, and its
 * click closes the parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectSnap : MonoBehaviour
{
    [SerializeField] private CloseUIEvent parent;
    [SerializeField] private RectTransform panel; //To hold the images
    [SerializeField] private Transform bulletParent;
    [SerializeField] private Button nextBtn;
    [SerializeField] private Button previousBtn;
    [SerializeField] private Button confirmBtn;
    [SerializeField] private RectTransform center; //Center to comapre the distance for each image
    [SerializeField] private GameObject imageTemplate;
    [SerializeField] private GameObject bulletTemplate;
    [SerializeField] private float lerpSpeed = 10f;
    [SerializeField] private int countdown = 3;
    /// <summary>
    /// Distance between the center's and an image's world x beyond which a looped image wraps to
    /// the other end.
    /// </summary>
    [SerializeField] private float reposition = 22f;
    /// <summary>
    /// During a drag, the distance from center the dragged image must reach before the target
    /// switches to its neighbour.
    /// </summary>
    [SerializeField] private float dragChangeImagePos = 0.6f; //Px
    [SerializeField] private bool autoSlide = true;
    [SerializeField] private bool loop = true;
    private readonly List<RectTransform> images = new();
    private readonly List<GameObject> bullets = new();
    private float[] distance; //All the distances between the images and the center
    private float[] distanceDrag;
    /// <summary>
    /// Signed center x minus image x, per image; a positive value means the image is left of
    /// center.
    /// </summary>
    private float[] distReposition;
    private bool init;
    private bool dragging;
    private int imgDistance; //Will hold the distance between the images
    private int minImageNum; //To hold the number of the image with the smallest distance to the center
    private int imgCount;
    /// <summary>
    /// True while no move is in progress: the countdown runs and minImageNum follows the image
    /// nearest the center. GoToImage and StartDrag clear it, and LerpToImage sets it on arrival.
    /// </summary>
    private bool targetNearestImg = true;
    /// <summary>
    /// Index of the bullet shown as selected; SetCurrentBullet only touches bullets when this
    /// changes.
    /// </summary>
    private int currentIndex;
    private float time;
    /// <summary>
    /// Set on the first confirm click after the end is reached, so DoClose runs once; Setup resets
    /// it.
    /// </summary>
    private bool active_button;
    /// <summary>
    /// True once the last image has become the target; Setup uses it to restore the saved confirm
    /// label.
    /// </summary>
    private bool is_end;
    /// <summary>
    /// Image index when the drag began; the drag decides between it and its neighbours.
    /// </summary>
    private int dragIndex;
    private Action endCallback;
    private string confirmLabel;

    public struct Param
    {
        public Action<Action<Sprite>> LoadImage;
        public Action Action;
    }

    private void Awake()
    {
        if (confirmBtn != null)
        {
            confirmBtn.onClick.AddListener(() =>
            {
                endCallback?.Invoke();
            });
        }
    }

    public void Setup(Param[] param)
    {
        // Stays false if Setup returns early for null or empty input, which keeps Update idle.
        init = false;

        if (images.Count > 0)
        {
            images.Clear();
        }

        if (bullets.Count > 0)
        {
            bullets.Clear();
        }

        //Clear panel
        for (int i = panel.transform.childCount - 1; i >= 0; i--)
        {
            // DestroyImmediate removes children now, so the childCount loop below sees only the
            // new clones; Destroy would leave the old ones until the end of the frame.
            DestroyImmediate(panel.transform.GetChild(i).gameObject);
        }

        //Clear bullets
        for (int i = bulletParent.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(bulletParent.transform.GetChild(i).gameObject);
        }

        if (param == null) return;

        //Create panel
        for (int i = 0; i < param.Length; i++)
        {
            var index = i;
            var image = Instantiate(imageTemplate, panel);
            var bullet = Instantiate(bulletTemplate, bulletParent);
            image.GetComponent<UISlideShowImage>().Setup(param[index].LoadImage, param[index].Action);
            // Each bullet's child named Select is its highlighted state and is what gets toggled.
            bullets.Add(bullet.transform.Find("Select").gameObject);
        }

        //Position the panel
        for (int i = 0; i < panel.childCount; i++)
        {
            var image = panel.GetChild(i);

            // Images are laid out left to right from x 0, each one placed its own width after the
            // previous; for example, widths of 300 give x 0, 300 and 600.
            if (i == 0)
            {
                image.localPosition = new Vector3(0, image.localPosition.y, 0);
            }
            else
            {
                var prevImage = panel.GetChild(i - 1);
                var imageRect = image.GetComponent<RectTransform>().rect;
                var imageWidth = imageRect.width;
                image.localPosition = new Vector3(prevImage.localPosition.x + imageWidth, image.localPosition.y, 0);
            }

            images.Add(panel.GetChild(i).GetComponent<RectTransform>());
        }

        imgCount = images.Count;
        distance = new float[imgCount];
        distanceDrag = new float[imgCount];
        distReposition = new float[imgCount];

        // With no images the arrays stay empty and init stays false. Otherwise the step used for
        // wrapping is the gap between the first two images, or the single image's width.
        if (imgCount == 0) return;

        //Get the distance between images
        imgDistance = imgCount > 1 ? (int)Mathf.Abs(images[1].anchoredPosition.x - images[0].anchoredPosition.x) : (int)images[0].rect.width;

        // Bullet 0 is lit directly because SetCurrentBullet does nothing when currentIndex already
        // equals the index.
        bullets[0].SetActive(true);
        if (nextBtn != null)
        {
            // A listener left from an earlier Setup call is removed first, so each click
            // runs Next/Previous once.
            nextBtn.onClick.RemoveListener(Next);
            nextBtn.onClick.AddListener(Next);
        }

        if (previousBtn != null)
        {
            previousBtn.onClick.RemoveListener(Previous);
            previousBtn.onClick.AddListener(Previous);
        }

        // The confirm button starts as another Next; once the last image is reached, Update
        // replaces it with the close action.
        endCallback = Next;
        // If a previous run reached the end, the confirm text was swapped, so the saved label is
        // put back.
        if (is_end)
        {
            confirmBtn.transform.Find("Text").GetComponent<Text>().text = confirmLabel;
        }
        is_end = false;
        active_button = false;
        if (nextBtn != null) nextBtn.interactable = true;

        init = true;
    }

    protected void Update()
    {
        //Ignore if no images in panel
        if (!init) return;

        // The countdown runs only while no move is in progress; after countdown seconds it targets
        // the next image, wrapping from the last back to 0.
        if (autoSlide)
        {
            //Countdown for slide
            if (time < countdown && targetNearestImg)
            {
                time += Time.deltaTime;
            }
            else if (time >= countdown && targetNearestImg)
            {
                time = 0;

                int nextImg = minImageNum + 1 < images.Count ? minImageNum + 1 : 0;
                GoToImage(nextImg);
                SetCurrentBullet(nextImg);
            }
        }

        for (int i = 0; i < images.Count; i++)
        {
            // Distances are recomputed every frame from world x, since the panel moves during
            // lerps and drags.
            distReposition[i] = center.position.x - images[i].position.x;
            distance[i] = Mathf.Abs(distReposition[i]);
            distanceDrag[i] = Mathf.Abs(distReposition[i]);

            //Teleport
            if (loop)
            {
                //Left to Right
                if (distReposition[i] > reposition)
                {
                    // An image more than reposition left of center moves right by the whole strip
                    // width (imgCount × imgDistance); for example, 4 images 300 apart move 1200.
                    float curX = images[i].anchoredPosition.x;
                    float curY = images[i].anchoredPosition.y;
                    Vector2 nextPos = new(curX + imgCount * imgDistance, curY);
                    images[i].anchoredPosition = nextPos;
                }

                //Right to Left
                else if (distReposition[i] < -reposition)
                {
                    // The mirror case: an image too far right of center moves left by the same
                    // strip width.
                    float curX = images[i].anchoredPosition.x;
                    float curY = images[i].anchoredPosition.y;
                    Vector2 nextPos = new(curX - imgCount * imgDistance, curY);
                    images[i].anchoredPosition = nextPos;
                }
            }
        }

        //To get the min distance value from the array
        if (targetNearestImg)
        {
            // The first image whose distance matches the minimum wins, and the bullet follows it.
            float minDistance = Mathf.Min(distance);
            for (int i = 0; i < images.Count; i++)
            {
                if (Mathf.Approximately(minDistance, distance[i]))
                {
                    minImageNum = i;
                    SetCurrentBullet(minImageNum);
                    break;
                }
            }
        }

        if (dragging)
        {
            // Only the image under the pointer at drag start is examined; every other index is
            // passed over.
            float minDistance = Mathf.Min(distanceDrag);
            for (int i = 0; i < images.Count; i++)
            {
                if (dragIndex == i)
                {
                    // A sign of -1 means the dragged image has moved right of center, so the
                    // target becomes the image before it; +1 means it has moved left, so the
                    // target becomes the image after it.
                    var sign = Math.Sign(distReposition[i]);

                    //last item && sign == -
                    //first item && sign == +
                    if ((dragIndex == 0 && sign == -1) || (dragIndex == images.Count - 1 && sign == 1))
                    {
                        continue;
                    }

                    // Acts only when the dragged image is the nearest one to center. Past
                    // dragChangeImagePos the target becomes the neighbour; otherwise it stays on
                    // dragIndex.
                    if (Mathf.Approximately(minDistance, distanceDrag[i]))
                    {
                        if (minDistance >= dragChangeImagePos)
                        {
                            //If drag left change to left side
                            if (sign == -1)
                            {
                                minImageNum = dragIndex - 1;
                            }
                            //If drag right change to right side
                            if (sign == 1)
                            {
                                minImageNum = dragIndex + 1;
                            }

                            SetCurrentBullet(minImageNum);
                        }
                        else
                        {
                            minImageNum = dragIndex;
                            SetCurrentBullet(minImageNum);
                        }

                        break;
                    }
                }
            }
        }
        else
        {
            // Easing the panel to minus the target's x brings that image to the panel's origin.
            LerpToImage(-images[minImageNum].anchoredPosition.x);

            //confirm button
            if (confirmBtn != null && previousBtn != null)
            {
                // Reaching the last image once saves the confirm label, writes DialogButtonConfirm
                // into it, disables Next and makes confirm close the parent; is_end stops this
                // from repeating every frame.
                if (minImageNum == images.Count - 1 && !is_end)
                {
                    is_end = true;

                    nextBtn.interactable = false;

                    var txt = confirmBtn.transform.Find("Text").GetComponent<Text>();
                    confirmLabel = txt.text;
                    txt.text = "DialogButtonConfirm";

                    endCallback = () =>
                    {
                        if (!active_button)
                        {
                            active_button = true;

                            //close
                            if (parent != null)
                            {
                                parent.DoClose(null);
                            }
                        }
                    };
                }
                else if (minImageNum == 0)
                {
                    // At the first image only Previous is disabled; Next keeps its state.
                    previousBtn.interactable = false;
                }
                else if (minImageNum != 0 && minImageNum < images.Count - 1)
                {
                    nextBtn.interactable = true;
                    previousBtn.interactable = true;
                }
            }
        }
    }

    /// <summary>
    /// Moves the panel by a lerpSpeed × deltaTime fraction of the remaining gap each frame and
    /// snaps within 5 units. For example, at 60 fps with speed 10 it covers about 17% of the gap
    /// per frame.
    /// </summary>
    private void LerpToImage(float position)
    {
        //Lerp from its cur pos to target pos
        float x = Mathf.Lerp(
                panel.anchoredPosition.x,
                position,
                Time.deltaTime * lerpSpeed
            );

        if (Mathf.Abs(position - x) < 5) x = position;

        // Arrival is judged by magnitudes within 1 unit; it then re-enables the countdown and
        // nearest-image tracking.
        if (Mathf.Abs(x) >= Mathf.Abs(position) - 1 && Mathf.Abs(x) <= Mathf.Abs(position) + 1)
        {
            targetNearestImg = true;
        }

        Vector2 nextPos = new(x, panel.anchoredPosition.y);
        panel.anchoredPosition = nextPos;
    }

    /// <summary>
    /// Advances one image, or goes back to 0 from the last; button states change only on a normal
    /// step.
    /// </summary>
    private void Next()
    {
        int img = 0;
        if (minImageNum + 1 < images.Count)
        {
            img = minImageNum + 1;
            if (img == images.Count - 1) nextBtn.interactable = false;
            previousBtn.interactable = true;
        }

        GoToImage(img);
        SetCurrentBullet(img);
    }

    /// <summary>
    /// Steps back one image; from image 0 it stays at 0.
    /// </summary>
    private void Previous()
    {
        int img = 0;
        if (minImageNum > 0)
        {
            img = minImageNum - 1;
            if (img == 0) previousBtn.interactable = false;
            nextBtn.interactable = true;
        }

        GoToImage(img);
        SetCurrentBullet(img);
    }

    private void SetCurrentBullet(int imageIndex)
    {
        //Only deactive the bullet when the target image index is changed
        if (currentIndex != imageIndex)
        {
            currentIndex = imageIndex;

            for (int i = 0; i < bullets.Count; i++)
            {
                if (i == currentIndex)
                {
                    bullets[i].SetActive(true);
                }
                else
                {
                    bullets[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Pauses tracking and resets the countdown; the drag's target is resolved in Update for as
    /// long as dragging stays true.
    /// </summary>
    public void StartDrag()
    {
        dragging = true;
        targetNearestImg = false;
        time = 0;
        dragIndex = currentIndex;
    }

    /// <summary>
    /// Afterwards Update eases to the target the drag chose; targetNearestImg stays false until
    /// arrival.
    /// </summary>
    public void EndDrag()
    {
        dragging = false;
    }

    /// <summary>
    /// Only sets the target; Update performs the motion.
    /// </summary>
    private void GoToImage(int imageIndex)
    {
        targetNearestImg = false;
        minImageNum = imageIndex;
    }
}
