/*
 * Loads a long fixed text into a PagedDialog that draws on LABEL, shows its first page at start,
 * and shows one more page on each onClick.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{
    public UILabel LABEL;
    void Start()
    {
        m_pd.init(LABEL, " 真正能吓到人的国产恐怖片。关于《中邪》我们今年推荐过太多次了，它是第10届FIRST青年电影展的最佳艺术探索奖，并以超高分成为“豆瓣影评人选择奖”的最佳影片，这部超小成本的电影，不仅仅突破了“国产恐怖片不恐怖”的荒谬现实，更用新意和创意带给观众惊喜。《生吃》IMDb 7.1分、Metascore 91分一部极佳的又文艺、又重口的恐怖片，还是法国本土小成本制作。它曾在今年5月的戛纳“影评人周”一闪而过，豆瓣上目前看过的人还不超过15人，评价且都不低于4星，这些人目前的豆瓣打分甚至高达8.7分。影片定档法国2017年3月上映，出资源估计都是明年以后的事了…");
        m_pd.gotoNextPage();
    }

    PagedDialog m_pd = new PagedDialog();
    public void onClick()
    {
        m_pd.gotoNextPage();
    }
}
