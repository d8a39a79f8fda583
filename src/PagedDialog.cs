/// <summary>
/// Shows a long text in a label one page at a time; a page breaks at a blank line, or at PAGE_LENGTH characters
/// (at the last space before it, if there is one).
/// </summary>
public class PagedDialog
{
	public const int PAGE_LENGTH = 80;

	private UILabel m_label;
	private string m_text;
	private int m_pos;

	public void init(UILabel label, string text)
	{
		m_label = label;
		m_text = text == null ? string.Empty : text.Trim();
		m_pos = 0;
	}

	/// <summary>
	/// False when no page is left (the label keeps the last page).
	/// </summary>
	public bool gotoNextPage()
	{
		if (m_pos >= m_text.Length) {
			return false;
		}
		int len = System.Math.Min(PAGE_LENGTH, m_text.Length - m_pos);
		int blank = m_text.IndexOf("\n\n", m_pos, len);
		if (blank >= 0) {
			len = blank - m_pos;
		} else if (m_pos + len < m_text.Length) {
			int space = m_text.LastIndexOf(' ', m_pos + len - 1, len);
			if (space > m_pos) {
				len = space - m_pos;
			}
		}
		m_label.text = m_text.Substring(m_pos, len).Trim();
		m_pos += len;
		while (m_pos < m_text.Length && char.IsWhiteSpace(m_text[m_pos])) {
			++m_pos;
		}
		return true;
	}
}
