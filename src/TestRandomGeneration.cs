/*
 * Buttons that log random output for inspection: a fixed-seed System.Random sequence, one draw
 * each from Unity's and System's generators, and a one-million-draw tally of
 * BoardGemGenerator.RandomIndex over the default color percentages.
 */
using Assets.Scripts.Match3;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestRandomGeneration : MonoBehaviour
{
    private System.Random _localR;

    public TestRandomGeneration()
    {

    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), "random print"))
        {
            TestRandom();
        }   

        if (GUI.Button(new Rect(0, 100, 100, 100), "random print2"))
        {
            TestRandom2();
        }

        if( GUI.Button( new Rect( 0, 200, 100, 100 ), "Test color RAndom" ) )
        {
            TestColorRandom();
        }
    }

    private void TestColorRandom()
    {
        int[] colorsPerc = LevelSettings.DefaultColorPercentage;
        Dictionary<int, int> l = new Dictionary<int, int>();
        for ( int i = 0; i < 1000000; i++ )
        {
            int colorRInd = BoardGemGenerator.RandomIndex( colorsPerc );
            // The key is set to zero first, since incrementing a missing key through the indexer
            // throws.
            if ( !l.ContainsKey( colorRInd ) )
            {
                l[colorRInd] = 0;
            }
            l[colorRInd]++;
        }

        // The count for each index can be compared against the percentages in colorsPerc.
        Debug.Log(SelriRex.CollectionHelpers.DictToString(l));
    }

    private void TestRandom2()
    {
        Debug.Log("RU " + UnityEngine.Random.Range(0, 1000000));
        System.Random r = new System.Random();
        Debug.Log("RS " + r.Next(0, 1000000));
    }

    private void TestRandom()
    {
        // Reseeding with a constant on every click makes each click print the same sequence.
        _localR = new System.Random(12345);
        Debug.Log(_localR.Next(0, 10));
        Debug.Log(_localR.Next(0, 10));
        Debug.Log(_localR.Next(0, 10));
        Debug.Log(_localR.Next(0, 10));
        // Next(0, 2) yields 0 or 1, so each line picks Col or Row.
        Debug.Log((GemTypes)(_localR.Next(0, 2) == 0 ? GemTypes.Col : GemTypes.Row));
        Debug.Log((GemTypes)(_localR.Next(0, 2) == 0 ? GemTypes.Col : GemTypes.Row));
        Debug.Log((GemTypes)(_localR.Next(0, 2) == 0 ? GemTypes.Col : GemTypes.Row));
        Debug.Log((GemTypes)(_localR.Next(0, 2) == 0 ? GemTypes.Col : GemTypes.Row));
    }
}
