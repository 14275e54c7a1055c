/*
 * Calls the owning SelectBox's resizeContents whenever this rect's size changes, so the list
 * height keeps matching its contents.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectBoxContents : UIBehaviour {

	public SelectBox parentSelectBox;

	protected override void OnRectTransformDimensionsChange () {
		parentSelectBox.resizeContents();
	}
}
