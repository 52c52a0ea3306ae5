/*
 * Stores a model name and an action tag for each model; the tag can be replaced at runtime, as
 * CharaModel does when it builds a player or avatar model.
 */
using UnityEngine;

public class ModelCmnData : MonoBehaviour
{
	[SerializeField]
	private string m_model_name = string.Empty;
	[SerializeField]
	private string m_action_tag = string.Empty;

	public string ModelName => this.m_model_name;
	public string ActionTag => this.m_action_tag;

	public void SetActionTag(string action_tag)
	{
		this.m_action_tag = action_tag;
	}
}
