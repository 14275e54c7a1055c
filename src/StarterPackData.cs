// The starter pack offered by the synced settings ("starterPack").
[System.Serializable]
public class StarterPackData {
	public string SKU;
	public int coins;
	public int tickets;
	public string carModel;
	public bool noAD;
	public string price;
	public string oldPrice;
}
