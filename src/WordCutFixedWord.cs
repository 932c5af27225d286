/*
 * At Start, feeds the attached WordCut its current text back through SetMessage; without a
 * WordCut, Awake deactivates the object instead.
 */
using UnityEngine;

[RequireComponent(typeof(WordCut))]
public class WordCutFixedWord : MonoBehaviour
{
    private WordCut _wordCut;

    private void Awake()
    {
        _wordCut = GetComponent<WordCut>();
        if (!_wordCut)
        {
            this.gameObject.SetActive(false);
            return;
        }
  
    }

    private void Start()
    {
        _wordCut.SetMessage(_wordCut.GetText);
    }
}
