/*
 * Holds a serializable record of a request's recipients and ids; ParseIds splits the
 * comma-separated to string and stores each piece re-formatted as a long.
 */
using System;
using System.Collections.Generic;
using SelriRex;
using UnityEngine;

[Serializable] public class FbResponceReq {
    public string to;
    public long request;
    public long callback_id;
    public List<string> ids = new List<string> ();

    public void ParseIds () {
        if (to == null) {
            return;
        }

        var splids = to.Split (',');
        foreach (var item in splids) {
            // Round-tripping through long turns "007" into "7"; an empty or non-numeric piece,
            // such as one after a trailing comma, makes long.Parse throw. Calling ParseIds again
            // appends duplicates.
            ids.Add (long.Parse (item).ToString ());
        }
    }

    public override string ToString () {
        return string.Format ("to {0} req {1} calid {2} ids {3}", to, request, callback_id, ids.ListToString ("\n"));
    }
}
