/*
 * Dropdown built from child objects named label, bg and list/contents/item. The first Init clones
 * the hidden item template once per option and links each clone back to this box; a clone shows
 * the plain option text, or a localized term made from localizationPrefix and the option. Clicking
 * the box moves the backdrop and the list under the nearest Canvas ancestor and shows them, and
 * clicking again or picking an option hides them. optionSelected updates value and the label, and
 * invokes eventListener only when the choice differs from currentOption.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Events;
using I2.Loc;

[ExecuteInEditMode]
public class SelectBox : MonoBehaviour, IPointerClickHandler {

	[System.Serializable]
	public class SelectBoxEvent : UnityEvent<string> {};

	private bool isOpen;
	public SelectBoxOption currentOption;
	public List<string> options;
	public string localizationPrefix;

	private Text label;
	private RectTransform bg;
	public float maxHeight;
	public string value;

	private GameObject list;
	private RectTransform listContents;
	public GameObject listItem;
	public SelectBoxEvent eventListener;

	private List<SelectBoxOption> selectBoxOptions = new List<SelectBoxOption>();

	void Awake() {
		Init ();
	}

	public void close() {
		isOpen = false;
		list.SetActive (false);
		bg.gameObject.SetActive (false);
	}

	/// <summary>
	/// Starts at the parent, not at this object, and needs a Canvas ancestor: past the root p
	/// becomes null and the GetComponent call fails.
	/// </summary>
	private Transform findCanvasParent() {
		Transform p = this.transform;
		do {
			p = p.parent;
		} while(p.GetComponent<Canvas>()==null);
		return p;
	}

	private void Init() {

		// label doubles as the initialized flag, so Awake and setValue share one Init and the
		// options are cloned only once.
		if (label == null) {
			label = transform.FindChild ("label").GetComponent<Text> ();
			bg = transform.FindChild ("bg").GetComponent<RectTransform> ();

			list = transform.FindChild ("list").gameObject;
			listContents = transform.Find ("list/contents").GetComponent<RectTransform> ();
			listItem = transform.Find ("list/contents/item").gameObject;
			// The template is hidden so that only its clones appear in the list.
			listItem.SetActive (false);
			
			foreach (string option in options) {
				GameObject optionItem = Instantiate (listItem) as GameObject;
				// An empty prefix shows the option strings as given; otherwise the term is
				// prefix_option, e.g. prefix color and option red give color_red.
				if(localizationPrefix.Equals(string.Empty)) {
					optionItem.GetComponent<Text> ().text = option;
				}
				else {
					optionItem.AddComponent<Localize>();
					optionItem.GetComponent<Localize> ().Term = localizationPrefix+"_"+option;
					optionItem.GetComponent<Localize> ().SecondaryTerm = string.Empty;
					optionItem.GetComponent<Localize>().OnLocalize(false);
					optionItem.GetComponent<Text> ().text = ScriptLocalization.Get(localizationPrefix+"_"+option);
				}
				optionItem.transform.SetParent (listContents, false);
				optionItem.GetComponent<SelectBoxOption> ().parentSelectBox = this;
				optionItem.GetComponent<SelectBoxOption> ().value = option;
				
				// The clone whose option equals the stored value becomes currentOption; the
				// label's term below is built from the stored value itself.
				if (option == value) {
					currentOption = optionItem.GetComponent<SelectBoxOption> ();
				}
				
				optionItem.SetActive (true);
				selectBoxOptions.Add (optionItem.GetComponent<SelectBoxOption> ());
			}
			
			if(!localizationPrefix.Equals(string.Empty)) {
				label.gameObject.AddComponent<Localize>();
				label.gameObject.GetComponent<Localize>().SetTerm(localizationPrefix+"_"+value);
			}

			list.SetActive (false);
		
		}

	}


	void OnDisable() {
		LocalizationManager.OnLocalizeEvent -= OnLocalize;
	}
	
	void OnEnable() {
		LocalizationManager.OnLocalizeEvent += OnLocalize;
	}

	void OnLocalize() {

	}

	public void OnPointerClick(PointerEventData eventData) {
		if(isOpen) {
			close();
		}
		else {
			// bg and the list stay under the canvas after closing, because close only hides them.
			bg.SetParent(findCanvasParent(),true);
			bg.anchorMin = new Vector2(0,0);
			bg.anchorMax = new Vector2(1,1);
			bg.offsetMin = new Vector2(0,0);
			bg.offsetMax = new Vector2(1,1);

			list.GetComponent<RectTransform>().SetParent(findCanvasParent(),true);

			isOpen = true;
			list.SetActive (true);
			bg.gameObject.SetActive(true);

		}
	}

	public void optionSelected(SelectBoxOption selectedOption) {

		if (isOpen) {
			close();
		}

		// Picking the option that is already current changes nothing and fires no event; when
		// there is no currentOption, any pick counts.
		if (currentOption == null || currentOption.value != selectedOption.value) {
			value = selectedOption.value;
			if(localizationPrefix.Equals(string.Empty)) {
				label.text = selectedOption.value;
			}
			else {
				// The label copies both the option's term and the text it currently shows.
				label.GetComponent<Localize>().Term = selectedOption.GetComponent<Localize>().Term;
				label.text = selectedOption.GetComponent<Text>().text;
			}
			eventListener.Invoke (selectedOption.value);
			currentOption = selectedOption;
		}
	}

	public void resizeContents() {

		if(list !=null && list.GetComponent<RectTransform>() != null && listContents != null)
			list.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Min( listContents.rect.height, maxHeight));
	}

	public void setValue(string newValue) {
		// Calls Init in case Awake has not run yet; a value that matches no option is ignored.
		Init();
		for (int i=0;i<selectBoxOptions.Count;i++) {
			if(selectBoxOptions[i].value == newValue) {
				optionSelected(selectBoxOptions[i]);
				break;
			}
		}
	}

	
}
