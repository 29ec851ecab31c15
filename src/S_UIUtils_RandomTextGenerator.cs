/*
 * Fills a TextMeshProUGUI with random digits and symbols laid out in rows of fixed-width columns,
 * and regenerates the text on a coroutine every updateInterval seconds in play mode. Start finds
 * the text component and starts the loop. OnDisable stops the coroutine but leaves isGenerating
 * set, so OnEnable can resume it; StopGeneratingText clears the flag so the loop stays off. The
 * layout setters clamp their input and rebuild the text at once, and the generateOnce checkbox
 * gives a single preview from the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Text;

public class S_UIUtils_RandomTextGenerator : MonoBehaviour
{
    [Header("Text Settings")]
    [SerializeField] private TextMeshProUGUI textComponent;

    [SerializeField] private int numberOfColumns = 3;
    [SerializeField] private int numberOfRows = 1;
    [SerializeField] private int charsPerColumn = 8;
    /// <summary>
    /// The coroutine reads this on every pass, so a change applies from the next wait. Only
    /// SetUpdateInterval enforces the 0.01 s floor.
    /// </summary>
    [SerializeField] private float updateInterval = 0.2f;

    [Header("Spacing")]
    [SerializeField] private int spaceBetweenColumns = 1;
    /// <summary>
    /// This string is appended spaceBetweenColumns times between columns. SetCustomSpaceChar cuts
    /// it to one character, but the inspector can hold a longer string.
    /// </summary>
    [SerializeField] private string customSpaceChar = " ";
    [SerializeField] private bool useLineBreakBetweenRows = true;

    [Header("Character Pool")]
    [SerializeField] private bool includeNumbers = true;
    [SerializeField] private bool includeSymbols = true;
    [SerializeField] private string customSymbols = "!@#$%^&*()-_=+[]{}|;:,.<>?/";
    private string numberChars = "0123456789";

    [Header("Editor Testing")]
    [SerializeField] private bool enableEditorPreview = false;
    [SerializeField] private bool generateOnce = false;


    private StringBuilder textBuilder;
    /// <summary>
    /// This flag means generation is wanted and outlives disabling. The coroutine handle separately
    /// tracks whether a loop is running.
    /// </summary>
    private bool isGenerating = false;
    private Coroutine generatingCoroutine;

    /// <summary>
    /// The clamps keep every loop count at least 1 and the spacing at least 0. generateOnce acts as
    /// a one-shot button because it clears itself after generating.
    /// </summary>
    private void OnValidate()
    {
        numberOfColumns = Mathf.Max(1, numberOfColumns);
        numberOfRows = Mathf.Max(1, numberOfRows);
        charsPerColumn = Mathf.Max(1, charsPerColumn);
        spaceBetweenColumns = Mathf.Max(0, spaceBetweenColumns);

        if (generateOnce)
        {
            GenerateRandomText();
            generateOnce = false;
        }
    }

    private void Start()
    {
        if (textComponent == null)
        {

            textComponent = GetComponent<TextMeshProUGUI>();

            if (textComponent == null)
            {
                Debug.LogError("No TextMeshProUGUI component found! Please assign one in the inspector.");
                // Without a text component, the loop is never started.
                return;
            }
        }

        if (textBuilder == null)
        {
            textBuilder = new System.Text.StringBuilder();
        }

        StartGeneratingText();
    }


    private void OnEnable()
    {
        // On first enable isGenerating is still false, so Start does the starting. The null-handle
        // check stops a second loop from starting.
        if (isGenerating && generatingCoroutine == null && Application.isPlaying)
        {
            generatingCoroutine = StartCoroutine(GenerateRandomTextRoutine());
        }
    }


    private void OnDisable()
    {
        if (generatingCoroutine != null)
        {
            // Clearing the handle is what lets OnEnable restart the loop after the object is
            // re-enabled.
            StopCoroutine(generatingCoroutine);
            generatingCoroutine = null;
        }
    }


    public void StartGeneratingText()
    {
        // The flag guard keeps a second coroutine from running alongside the first.
        if (!isGenerating && Application.isPlaying)
        {
            isGenerating = true;
            generatingCoroutine = StartCoroutine(GenerateRandomTextRoutine());
        }
    }

    public void StopGeneratingText()
    {
        if (isGenerating)
        {
            isGenerating = false;
            if (generatingCoroutine != null)
            {
                StopCoroutine(generatingCoroutine);
                generatingCoroutine = null;
            }
        }
    }

    private System.Collections.IEnumerator GenerateRandomTextRoutine()
    {
        // The flag is checked after each wait, so clearing it also ends the loop on its next pass.
        while (isGenerating)
        {
            GenerateRandomText();
            yield return new WaitForSeconds(updateInterval);
        }
    }


    /// <summary>
    /// Each row has columns × chars random characters plus (columns − 1) × spacing spacers.
    /// Example: 2 rows, 3 columns, 2 chars and spacing 1 give two 8-character lines such as "a1 b2
    /// c3".
    /// </summary>
    public void GenerateRandomText()
    {
        if (textComponent == null)
        {
            textComponent = GetComponent<TextMeshProUGUI>();
            if (textComponent == null)
            {
                Debug.LogError("No TextMeshProUGUI component found! Please assign one in the inspector.");
                return;
            }
        }

        if (textBuilder == null)
        {
            textBuilder = new System.Text.StringBuilder();
        }
        else
        {
            // The builder is reused and cleared on each call.
            textBuilder.Clear();
        }

        for (int row = 0; row < numberOfRows; row++)
        {
            for (int col = 0; col < numberOfColumns; col++)
            {
                for (int i = 0; i < charsPerColumn; i++)
                {
                    textBuilder.Append(GetRandomChar());
                }

                // There is no spacer after the last column.
                if (col < numberOfColumns - 1)
                {
                    for (int s = 0; s < spaceBetweenColumns; s++)
                    {
                        textBuilder.Append(customSpaceChar);
                    }
                }
            }

            // There is no trailing newline, and with line breaks off the rows join into one line.
            if (row < numberOfRows - 1 && useLineBreakBetweenRows)
            {
                textBuilder.Append("\n");
            }
        }

        textComponent.text = textBuilder.ToString();
    }


    private char GetRandomChar()
    {
        // The pool is rebuilt on every call, so toggles take effect at once. If both toggles are
        // off, or symbols are the only source and empty, the pool falls back to digits.
        string charPool = "";

        if (includeNumbers)
            charPool += numberChars;

        if (includeSymbols)
            charPool += customSymbols;

        if (charPool.Length == 0)
            charPool = numberChars;

        // Random.Range with int arguments excludes the maximum, so the index stays below Length.
        int index = Random.Range(0, charPool.Length);
        return charPool[index];
    }


    public void SetNumberOfColumns(int columns)
    {
        numberOfColumns = Mathf.Max(1, columns);
        GenerateRandomText();
    }

    public void SetNumberOfRows(int rows)
    {
        numberOfRows = Mathf.Max(1, rows);
        GenerateRandomText();
    }

    public void SetCharsPerColumn(int chars)
    {
        charsPerColumn = Mathf.Max(1, chars);
        GenerateRandomText();
    }

    public void SetSpaceBetweenColumns(int spaces)
    {
        spaceBetweenColumns = Mathf.Max(0, spaces);
        GenerateRandomText();
    }

    public void SetCustomSpaceChar(string spaceChar)
    {
        if (!string.IsNullOrEmpty(spaceChar))
        {
            customSpaceChar = spaceChar[0].ToString();
        }
        GenerateRandomText();
    }

    public void SetUseLineBreakBetweenRows(bool useLineBreak)
    {
        useLineBreakBetweenRows = useLineBreak;
        GenerateRandomText();
    }

    public void SetUpdateInterval(float interval)
    {
        // Unlike the layout setters, this one does not regenerate the text; the new interval
        // applies after the current wait ends.
        updateInterval = Mathf.Max(0.01f, interval);
    }

    public void ToggleNumbers(bool include)
    {
        // This does not regenerate; the next generated text uses the new pool.
        includeNumbers = include;
    }

    public void ToggleSymbols(bool include)
    {
        includeSymbols = include;
    }
}
