/*
 * Scores a drawn path against every shape template and hands the results to PathController.
 * Comparison walks each entry of shapes, which has sampleCounts[i] template variants. For each
 * variant, CheckPart moves the template to checkPosition and tests its dots against dotMask and
 * origin's dots against patternMask, then parks it at otherPosition. FinalRatio averages the two
 * percentages per variant and keeps the highest. WriteAllRatios then shows every score on the
 * Canvas and passes them on. shapes, sampleCounts and the Canvas children must all be in the same
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PathRecognizer : MonoBehaviour
{
    public GameObject createdShapes;
    public GameObject origin;
    public string[] shapes;
    public int[] sampleCounts;
    public int totalSampleCount;
    public List<float> ratiosPattern;
    public List<float> ratiosShape;
    public List<float> averageRatios;
    public List<float> finalRatios;
    public Transform checkPosition;
    public Transform otherPosition;
    public LayerMask dotMask, patternMask;

    private int createdPartCount;
    public int totalObjectCount;
    public float dotDistance;
    public List<Ratio> allRatios;

    // Use this for initialization
    void Start()
    {
        // The nested loop adds sampleCounts up, e.g. {3, 2} gives 5. CheckPart compares this total
        // with the pool's child count to decide whether templates still need loading.
        for (int i = 0; i < sampleCounts.Length; i++)
        {
            for (int j = 0; j < sampleCounts[i]; j++)
            {
                totalObjectCount++;
            }
        }

        // Parent object that pools every loaded template so later comparisons can reuse them.
        createdShapes = new GameObject("CreatedShapes");

        finalRatios = new List<float>();
        averageRatios = new List<float>();
        ratiosPattern = new List<float>();
        ratiosShape = new List<float>();
    }

    public void Comparison()
    {
        // Reset so pooled children are read back in creation order: shape by shape, then variant
        // by variant.
        createdPartCount = 0;
        finalRatios = new List<float>();

        for (int i = 0; i < shapes.Length; i++)
        {
            // Fresh per-shape lists, so FinalRatio sees only this shape's variants.
            averageRatios = new List<float>();
            ratiosPattern = new List<float>();
            ratiosShape = new List<float>();

            for (int j = 0; j < sampleCounts[i]; j++)
            {
                CheckPart(shapes[i], j);
            }

            FinalRatio(shapes[i]);
        }

        WriteAllRatios();
    }

    public void FinalRatio(string shapeName)
    {
        for (int i = 0; i < ratiosPattern.Count; i++)
        {
            // Pairs entries by index, since CheckPart adds one entry per variant to each list. For
            // example, pattern 80 and shape 60 average to 70.
            float value = (ratiosPattern[i] + ratiosShape[i]) / 2;

            averageRatios.Add(value);
        }

        // Ascending sort, so the last entry is the best variant. Each shape needs at least one
        // variant for this index to exist.
        averageRatios.Sort();

        finalRatios.Add(averageRatios[averageRatios.Count - 1]);
    }

    public void WriteAllRatios()
    {
        allRatios = new List<Ratio>();

        for (int i = 0; i < shapes.Length; i++)
        {
            Ratio r = new Ratio(shapes[i], finalRatios[i]);

            allRatios.Add(r);

            // Canvas child i must be shape i's label. Its first child's Text gets the score with
            // up to two decimals, e.g. "%70.5" or "%70".
            GameObject.Find("Canvas").transform.GetChild(i).transform.GetChild(0).GetComponent<Text>().text = "%" + finalRatios[i].ToString("0.##");
        }

        GetComponent<PathController>().SetAllRatios(allRatios);
    }

    private void CheckPart(string partName, int index)
    {
        GameObject part = null;

        // On the first pass the pool is not full yet, so the template is loaded from Resources at
        // Shapes/<name>/<index+1>, e.g. Shapes/Circle/1. Later passes take the pooled child at
        // createdPartCount. This works because Reposition appends each part in the same order.
        if (createdShapes.transform.childCount < totalObjectCount)
        {
            part = Instantiate(Resources.Load<GameObject>("Shapes/" + partName + "/" + (index + 1)));
            part.name = partName.ToUpper();
        }
        else
        {
            part = createdShapes.transform.GetChild(createdPartCount).gameObject;
        }

        // The part is placed before the overlap tests, then parked and parented under
        // createdShapes afterwards.
        Reposition(part, true);

        CheckAllPatternDots(part.transform);
        CheckAllInnerDots(part.transform);

        Reposition(part, false);

        createdPartCount++;
    }

    public void CheckAllPatternDots(Transform currentShape)
    {
        int matchCount = 0;
        for (int i = 0; i < currentShape.transform.childCount; i++)
        {
            // A template dot counts as matched if any dotMask collider lies within 0.25 units of
            // it.
            Collider2D check = Physics2D.OverlapCircle(currentShape.transform.GetChild(i).transform.position, .25f, dotMask);

            if (check)
            {
                if (check.gameObject != null)
                {
                    matchCount += 1;
                }
            }
        }

        // Gives the percentage of template dots covered, e.g. 12 of 16 gives 75. A template with
        // no children gives 0/0, which is NaN.
        float value = ((float)matchCount / currentShape.transform.childCount * 100);

        ratiosPattern.Add(value);
    }

    public void CheckAllInnerDots(Transform currentShape)
    {
        int matchCount = 0;
        for (int i = 0; i < origin.transform.childCount; i++)
        {
            // Reverse check: each origin dot must touch a patternMask collider within 0.25 units.
            Collider2D check = Physics2D.OverlapCircle(origin.transform.GetChild(i).transform.position, .25f, patternMask);

            if (check && check.gameObject != null)
            {
                matchCount += 1;
            }
            else
            {
                // Marks the unmatched origin dot red. This method never sets the colour back.
                origin.transform.GetChild(i).GetComponent<SpriteRenderer>().color = Color.red;
            }
        }

        float value = ((float)matchCount / origin.transform.childCount * 100);

        ratiosShape.Add(value);
    }

    private void Reposition(GameObject activeObject, bool isActive)
    {
        if (isActive)
        {
            // Scales the part by 4 for testing. Parking does not undo the scale.
            activeObject.transform.localScale = Vector3.one * 4;
            activeObject.transform.position = checkPosition.position;
        }
        else
        {
            activeObject.transform.position = otherPosition.position;
            activeObject.transform.SetParent(createdShapes.transform);
        }
    }
}
