using LitJson;

/// <summary>
/// One bag item: its data as the server sends it and an id (m_index) unique for the session.
/// </summary>
public class SpecialInstance
{
	public JsonData m_data;
	public int m_index;

	private static int s_nextIndex = 0;

	public SpecialInstance(JsonData data)
	{
		m_data = data;
		m_index = s_nextIndex++;
	}
}
