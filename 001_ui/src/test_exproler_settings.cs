/*
 * Holds avatar, series and costume CSV text assets beside the explore test component it requires.
 */
using UnityEngine;

[RequireComponent(typeof(test_exproler))]
public class test_exproler_settings : INSMonoBehaviour
{
	public TextAsset avatarCsvText;

	public TextAsset seriesCsvText;

	public TextAsset costumeCsvText;
}
