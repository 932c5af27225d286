/*
 * Lays category buttons out in wrapped rows. Setup clears old rows, queues the data and creates
 * the first row, then GenerateButtons places one button at a time. Each button reports its width
 * through a callback, which decides whether the button fits the current row or moves to a new one.
 * Only then does that callback start the next button, so buttons are placed strictly in queue
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryCategoryGroup : MonoBehaviour
{
    public struct CategoryData
    {
        public string Name;
        public Color BgColor;
        public Color TextColor;
        public float FontSize;

        public CategoryData(string name, Color bgColor, Color textColor, float fontSize = 53)
        {
            Name = name;
            BgColor = bgColor;
            TextColor = textColor;
            FontSize = fontSize;
        }
    }

    [SerializeField] private RectTransform rect;
    [SerializeField] private GameObject categoryButtonTemplate;
    [SerializeField] private GameObject categoryParentTemplate;
    /// <summary>
    /// Zero or below means no row limit. A positive value stops placing buttons once that many rows
    /// are full.
    /// </summary>
    [SerializeField] private int maxRow = -1;

    private int currentRowCount;
    private float currentRowWidth;
    private Transform currentRowTransform;
    private Queue<CategoryData> dataQueue;

    public void Setup(CategoryData[] categoryDatas)
    {
        // An empty array returns before anything is cleared, so earlier buttons stay.
        if (categoryDatas.Length == 0)
        {
            return;
        }

        int destroyLimiter = 0;
        while (transform.childCount > 0 && destroyLimiter < 10)
        {
            destroyLimiter++;
            // DestroyImmediate removes the child at once, so childCount falls on each pass. At
            // most 10 existing rows are removed per call.
            DestroyImmediate(transform.GetChild(0).gameObject);
            currentRowTransform = null;
            currentRowWidth = 0;
        }

        dataQueue = new Queue<CategoryData>(categoryDatas);
        currentRowCount = 0;

        currentRowTransform = CreateCategoryRow();

        if (!currentRowTransform)
        {
            return;
        }

        float contentWidth = rect.rect.width;
        float space = 0;

        if (currentRowTransform.gameObject.TryGetComponent(out HorizontalLayoutGroup layout))
        {
            space = layout.spacing;
        }

        GenerateButtons(contentWidth, space);
    }

    private void GenerateButtons(float contentWidth, float space)
    {
        var data = dataQueue.Dequeue();
        // Forces a layout pass so sizes are current before the next button is built and measured.
        Canvas.ForceUpdateCanvases();

        CreateCategoryButton(data, contentWidth, space, () =>
        {
            if (dataQueue.Count > 0)
            {
                GenerateButtons(contentWidth, space);
                return;
            }
        });
    }

    private Transform CreateCategoryRow()
    {
        if (!categoryParentTemplate)
        {
            return null;
        }

        var instance = Instantiate(categoryParentTemplate, transform).transform;
        currentRowCount++;
        return instance;
    }

    private void CreateCategoryButton(CategoryData data, float contentWidth, float space, Action onComplete)
    {
        var instantiated = Instantiate(categoryButtonTemplate, currentRowTransform);

        if (!instantiated.TryGetComponent(out UICategoryButton categoryButton))
        {
            Destroy(instantiated);
            return;
        }

        categoryButton.Setup(data.Name, data.BgColor, data.TextColor, (width) =>
        {
            float bufferedWidth = width + space;

            // Ten units are held back from the content width. Example: width 500, row at 400, and
            // a button of 80 plus spacing 20 gives 500 >= 490, so the button starts a new row
            // whose width becomes 100.
            if (currentRowWidth + bufferedWidth >= contentWidth - 10)
            {
                // At the row limit the button is destroyed and onComplete is not invoked, so any
                // data still queued is not placed.
                if (maxRow > 0 && currentRowCount == maxRow)
                {
                    Destroy(categoryButton.gameObject);
                    return;
                }

                currentRowTransform = CreateCategoryRow();

                if (!currentRowTransform)
                {
                    return;
                }

                currentRowWidth = bufferedWidth;
                instantiated.transform.SetParent(currentRowTransform);
            }
            else
            {
                currentRowWidth += bufferedWidth;
            }

            Canvas.ForceUpdateCanvases();
            onComplete?.Invoke();
        }, data.FontSize);
    }
}
