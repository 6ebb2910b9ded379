/*
 * Anime goods item asset: the constructor tags it ANIME_GOODS, and ParameterControlText hands
 * parameterControls to the parameter manager for display text.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AnimeGoods", menuName = "Item/CreateAnimeGoods")]
public class AnimeGoods : Item {
    public ParameterControl[] parameterControls;

    public AnimeGoods() {
        category = CATEGORY.ANIME_GOODS;
    }

    public override string ParameterControlText() {
        return GameController.Instance.parameterManager.GetParameterControlDescription(parameterControls);
    }
}
