using UnityEngine;

/// <summary>
/// ムービー クリックイベント
/// </summary>
public class MovieEvents : MonoBehaviour
{
	// 複合体
	private MoviePlayer_forMana m_movie;

	public	void	setMovie(MoviePlayer_forMana movie){ m_movie = movie; }

	/// <summary>
	/// クリック時呼び出し 
	/// </summary>
	public void onClickMovie()
	{
		// null until setMovie has been called.
		if (null == m_movie) {
			return;
		}
		m_movie.onClickMovie();
	}
}
