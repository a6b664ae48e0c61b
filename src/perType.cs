/// <summary>
/// What a meld slot or a group of cards forms: nothing yet, a run of one suit or a set of one number.
/// The names are sent to the server as they are (Seri.json, TableNode.onTableResponse).
/// </summary>
public enum perType {
	NAN,
	SERI,
	CIFT
}
