/*
 * A row component that exposes one UILabel, CONTENT, for other code to fill.
 */
using UnityEngine;

public class MailViewListItem : MonoBehaviour
{
	public UILabel CONTENT;
}
