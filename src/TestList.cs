/*
 * Fills a list of gems, marks a random sample of them, and on a button press times a pass that
 * counts the marked entries in that sample.
 */
using Assets.Scripts.Match3;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TestList : MonoBehaviour
{
    public int CountElemnts;
    public int CountElemntsTestIn;
    private List<Gem> _gemsl = new List<Gem>();
    private List<Gem> _gemsl2 = new List<Gem>();

    public TestList()
    {

    }

    void Start()
    {
        for (int a = 0; a < CountElemnts; a++)
        {
            _gemsl.Add(new Gem());
        }

        for(int a = 0; a < CountElemntsTestIn; a++)
        {
            // Range with int arguments excludes the upper bound, so indices stay inside the list;
            // a gem may be picked more than once, and an empty _gemsl cannot be indexed.
            Gem gg = _gemsl[UnityEngine.Random.Range(0, _gemsl.Count)];
            gg.MarkAsInSearch = true;
            _gemsl2.Add( gg );
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), "TestContains"))
        {
            Test(0);
        }
    }

    void Test(int i)
    {
        // Both readings subtract the same start, so its hour offset cancels out of diff.
        DateTime start = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
        double t1 = (DateTime.UtcNow - start).TotalSeconds;

        PrefomanceTest(i);

        double t2 = (DateTime.UtcNow - start).TotalSeconds;

        double diff = t2 - t1;
        Debug.Log(i + " " + diff);
    }

    void PrefomanceTest(int numt)
    {
        if(numt == 0)
        {
            int ic = 0;
            foreach (Gem a in _gemsl2)
            {
                if(a.MarkAsInSearch)
                {
                    ic++;
                }
            }
            Debug.Log("contains " + ic);
        }
    }
}
