/// <summary>
/// The op field of api_friend_req.php.
/// </summary>
public enum FriendOperation
{
	AddFriend = 1,
}
