using System.Collections.Generic;

// The store's ticket packs (inspector data on ApplicationController).
[System.Serializable]
public class StoreData {
	public List<TicketPackData> ticketPacks;

	public TicketPackData getTicketPackWithID(string id) {
		foreach(TicketPackData ticketPack in ticketPacks) {
			if(ticketPack.id == id) {
				return ticketPack;
			}
		}
		return null;
	}
}
