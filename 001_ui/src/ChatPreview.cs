/*
 * A chat player that also draws the Arthur image and keeps it matched to the type and costume
 * given to setArthur.
 */
using UnityEngine;

public class ChatPreview : ChatPlay
{
	[SerializeField]
	private ui.common.ArthurImage m_arthur_image;

	protected void Start()
	{
		m_arthur_image.initialize(81, 30, 97);
	}
	public override void setArthur(ARTHUR_TYPE aType, int aCostumeId)
	{
		base.setArthur(aType, aCostumeId);

		// Skips the image update when both type and costume already match.
		if(m_arthur_image.type == (int)aType && m_arthur_image.costume_pict_id == aCostumeId)
			return;

		m_arthur_image.setType(0);
		m_arthur_image.setCostume(aCostumeId);
		m_arthur_image.setType((int)aType);
	}
}
