/*
 * Static helpers for story scenes: a horizontal slide tween, a blur driven by a material's
 * "_Distance" float, building choice buttons from a prefab and resizing their frame, and an index
 * check before sending a choice. The slide and the blur both last 0.4 s; the blur needs a
 * MonoBehaviour to host its coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Anima2D;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class StoryUtility
{
    /// <summary>
    /// Slides the object along world x in 0.4 s with easeInOutSine, keeping y and z. Dir 0 goes to
    /// target, 1 or -1 goes to 0, and 2 goes to -target; for example, dir 2 with target 5 ends at x
    /// = -5.
    /// </summary>
    public static void Transition(GameObject gameObject, int dir, float target, System.Action callback)
    {
        var func = dir == -1;

        // Any other dir leaves this at Vector3.zero, which moves the object to the world origin, y
        // and z included.
        var moveTo = Vector3.zero;

        if (dir == 0)
        {
            moveTo = new Vector3(target,
                gameObject.transform.position.y,
                gameObject.transform.position.z    
                );
        } else
            if (dir == 1 | func)
            {
                moveTo = new Vector3(
                    0,
                    gameObject.transform.position.y,
                    gameObject.transform.position.z
                    );
            } else
                if (dir == 2)
                {
                    moveTo = new Vector3(
                        -target,
                        gameObject.transform.position.y,
                        gameObject.transform.position.z
                        );
                }

        // The callback travels in a Hashtable under "callback", passed with the message name
        // "OnTransitionInComplete" as the completion parameters.
        Hashtable hash = new Hashtable();
        hash["callback"] = callback;

        Pritaza.Tween.MoveTo(gameObject,
            moveTo,
            0.4f,
            new Pritaza.Tween.Options { ease_type = "easeInOutSine" },
            new Pritaza.Tween.OnComplete { callback = "OnTransitionInComplete", callback_params = hash }
        );
    }

    /// <summary>
    /// Takes one material per object, preferring SpriteMeshInstance, then SpriteRenderer, then
    /// Image; objects with none are skipped. Shared materials are the assets themselves, so the
    /// blur shows on every renderer that uses them.
    /// </summary>
    public static void BlurObject(List<GameObject> l, float to, MonoBehaviour mono)
    {
        List<Material> materials = new List<Material>();
        float from = 0.0f;

        for (int i = 0; i < l.Count; i++)
        {
            Material material = null;

            SpriteMeshInstance spriteMeshInstance = l[i].GetComponent<SpriteMeshInstance>();
            if (spriteMeshInstance != null)
            {
                material = spriteMeshInstance.sharedMaterial;
            }
            else
            {
                SpriteRenderer spriteRenderer = l[i].GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    material = spriteRenderer.sharedMaterial;
                }
                else
                {
                    Image image = l[i].GetComponent<Image>();
                    if (image != null)
                    {
                        material = image.material;
                    }
                }
            }

            if (material != null)
            {
                // Each material with "_Distance" overwrites from, so all materials animate from
                // the last one's value, or from 0 when none has the property.
                if (material.HasProperty("_Distance"))
                {
                    from = material.GetFloat("_Distance");
                }
                materials.Add(material);
            }
        }
        mono.StartCoroutine(Blur(materials, from, to));
    }


    static IEnumerator Blur(List<Material> mat, float from, float to)
    {
        float cur_t = 0;
        float max_t = 0.4f;


        while (cur_t < max_t)
        {
            cur_t += Time.deltaTime;
            // Time is clamped so the last step lands exactly on to. With 0.15 s frames, t runs
            // 0.15, 0.3, 0.4, which gives fractions 0.375, 0.75 and 1.
            if (cur_t > max_t)
            {
                cur_t = max_t;
            }

            float val = Mathf.Lerp(from, to, cur_t / max_t);
            for (int i = 0; i < mat.Count; i++)
            {
                if (mat[i] != null)
                {
                    mat[i].SetFloat("_Distance", val);
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    public struct CreateChoiceParam
    {
        public string Path;
        public RoomCommand.ChoiceData[] Choice;
        public Transform ChoiceContainer;
        public Transform ChoiceRect;
        public Font FontMessage;
        public Color HighlightChoiceColor;
        public Color SelectChoiceColor;
        public UICurrencyCount Diamond;
        public System.Action<bool> SetActiveDiamond;
        public GameState GameState;
        public string PlayerName;
        public System.Action<int> OnSelectChoice;
    }

    /// <summary>
    /// Builds one prefab instance per choice under ChoiceContainer, then sets ChoiceRect's height
    /// to fit them; without a container nothing is built.
    /// </summary>
    public static void CreateChoice(CreateChoiceParam param)
    {
        if (!param.ChoiceContainer)
        {
            return;
        }

        GameObject prefab = Resources.Load<GameObject>(param.Path);

        LocalStoryHelper.SetChoiceData(param.Choice);
        for (int i = 0; i < param.Choice.Length; i++)
        {
            // This per-iteration copy lets each button's closure report its own index rather than
            // the loop's final value.
            int index = i;
            var c = UnityEngine.Object.Instantiate(prefab, param.ChoiceContainer).GetComponent<UIChoice>();
            // Instances without UIChoice stay in the container but get no text or handler.
            if (c != null)
            {
                // OverrideMessage wins when it is non-empty; either text has every "{me}" replaced
                // with PlayerName.
                c.Setup(new UIChoice.Param
                {
                    Msg = string.IsNullOrEmpty(param.Choice[i].OverrideMessage) ? param.Choice[i].Choice.Replace("{me}", param.PlayerName) : param.Choice[i].OverrideMessage.Replace("{me}", param.PlayerName),
                    Font = param.FontMessage,
                    Cost = param.Choice[i].Cost,
                    OnSelectChoice = () =>
                    {
                        param.OnSelectChoice?.Invoke(index);
                    },
 
                    HighlightChoiceColor = param.HighlightChoiceColor,
                    SelectChoiceColor = param.SelectChoiceColor
                });
            }
        }

        var rt = prefab.GetComponent<RectTransform>();

        if (!rt)
        {
            return;
        }
        var height = rt.sizeDelta.y * param.Choice.Length;

        var ly = param.ChoiceContainer.GetComponent<VerticalLayoutGroup>();

        if (!ly || !param.ChoiceRect)
        {
            return;
        }

        var rtntd = param.ChoiceRect.GetComponent<RectTransform>();
        if (!rtntd)
        {
            return;
        }

        // Height is prefab height × count plus spacing between items. For example, 3 choices of 80
        // with spacing 10 give 240 + 20 = 260; with no choices both terms are 0.
        var space = ly.spacing * (param.Choice.Length != 0 ? param.Choice.Length - 1 : 0);

        rtntd.sizeDelta = new Vector2(rtntd.sizeDelta.x, height + space);
    }

    /// <summary>
    /// Runs send only when index is inside choiceData; the array itself is not passed on.
    /// </summary>
    public static void InstantSend(RoomCommand.ChoiceData[] choiceData, int index, System.Action send)
    {
        if (choiceData == null) return;
        if (index < 0) return;
        if (index >= choiceData.Length) return;

        send?.Invoke();
    }
}
