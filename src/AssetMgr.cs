using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shares the textures loaded from Resources, counting who holds each one; the last release drops it.
/// </summary>
public class AssetMgr
{
	private static AssetMgr s_singleton = null;
	private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
	private Dictionary<string, int> m_refCounts = new Dictionary<string, int>();

	public static AssetMgr getInstance()
	{
		if (s_singleton == null)
			s_singleton = new AssetMgr();
		return s_singleton;
	}

	// null when nothing is found at the path; then nothing is counted
	public Texture retainTexture(string key)
	{
		Texture tex;
		if (!m_textures.TryGetValue(key, out tex)) {
			tex = Resources.Load(key, typeof(Texture2D)) as Texture;
			if (tex == null)
				return null;
			m_textures[key] = tex;
			m_refCounts[key] = 0;
		}
		m_refCounts[key]++;
		return tex;
	}

	public void releaseTexture(string key)
	{
		if (!m_refCounts.ContainsKey(key))
			return;
		if (--m_refCounts[key] <= 0) {
			m_refCounts.Remove(key);
			m_textures.Remove(key);
		}
	}
}
