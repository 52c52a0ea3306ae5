/*
 * Side button that tells its assigned Shop to start a crystal purchase on click.
 */
using UnityEngine;

public class ShopSideBtn : UI_InOutObject {
 private Shop m_relation_shop;
 public Shop shop{
  private get { return m_relation_shop; }
  set { m_relation_shop = value; }
 }

 private void onClick(){
  shop.PurchaseCrystal();
 }
}
