using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One node of the evolve tree. Plain data so UIController.GirlEvoTree can show it in the inspector.
/// </summary>
[System.Serializable]
public class GirlsEvo {

	public int GirlNo;
	public int[] ScenarioNos;

	private List<GirlsEvo> children = new List<GirlsEvo>();

	public void AddChild(GirlsEvo child){
		children.Add (child);
	}

	/// <summary>
	/// ChoiceCount[0] / [1] weight child 0 / 1. With no choice at all, a third child (girl 0's
	/// blood route) is taken.
	/// </summary>
	public GirlsEvo EvolvePath(int[] ChoiceCount){
		if (children.Count == 1) {
			return children [0];
		}

		int a = ChoiceCount [0], b = ChoiceCount [1];
		if (a + b == 0) {
			if (children.Count > 2) {
				return children [2];	//血
			}
			return children [Random.Range (0, 2)];
		}
		return Random.Range (0, a + b) < a ? children [0] : children [1];
	}
}
