/*
 * Base for the card inventory screen states: it holds the InventoryUI, plays the shared in and out
 * animations, opens and closes the sort menu, and sets the info text by mode. Subclasses add their
 * own widgets to the animations, call the base, and override UpdateInventory to refresh price or
 * level displays. Initialize must run first, since the other methods read inventoryUI.
 */
using proto;
using DeckData = TSingleton<DeckDataContainer>;
using CardData = TSingleton<CardDataContainer>;
using SkillData = TSingleton<SkillDataContainer>;
using fusion;

class InventoryState {
    protected InventoryUI inventoryUI;
    /// <summary>
    /// Tracks whether the sort menu is shown; the open and close methods use it to skip repeat
    /// calls.
    /// </summary>
    protected bool isOpenInventoryMenu;
    public bool isOpen {
        get { return isOpenInventoryMenu; }
    }
    
    /// <summary>
    /// Passing _isOpenMenu true makes the next OpenInventoryMenu do nothing, so the sort button is
    /// not animated in.
    /// </summary>
    public virtual bool Initialize( InventoryUI _invUI, 
                                    MoneyDisplayUpdater.PriceType _priceType, bool _isOpenMenu = false )
    {
        inventoryUI = _invUI;
        inventoryUI.moneyUpdater.priceType = _priceType;
        isOpenInventoryMenu = _isOpenMenu;
        
        return true;
    }
    
    public virtual void PlayInAnimation() {
        inventoryUI.cardListBaseObject.animation.Play("Cmn_Std_In01_00");
        inventoryUI.infoLabelObject.animation.Play("Cmn_Std_In01_00");
        inventoryUI.numLabel.animation.Play("Cmn_Std_In02_00");
        
        // Opening the menu follows the in animation, so subclasses that call this base get it too.
        OpenInventoryMenu();
    }
    
    public virtual void PlayOutAnimation() {
        inventoryUI.cardListBaseObject.animation.Play("Cmn_Std_Out01_00");
        inventoryUI.infoLabelObject.animation.Play("Cmn_Std_Out01_00");
        inventoryUI.numLabel.animation.Play("Cmn_Std_Out02_00");
       
        CloseInventoryMenu();
    }
    
    public virtual void OpenInventoryMenu() {
        if(isOpenInventoryMenu) { return; }
        
        inventoryUI.sortButton.animation.Play("Cmn_Std_In03_00");
        inventoryUI.infoLabelObject.animation.Play("Cmn_Std_In01_00");
        inventoryUI.numLabel.animation.Play("Cmn_Std_In02_00");
        isOpenInventoryMenu = true;
    }
    
    public virtual void CloseInventoryMenu() {
        if(!isOpenInventoryMenu) { return; }
        
        inventoryUI.sortButton.animation.Play("Cmn_Std_Out03_00");
        inventoryUI.infoLabelObject.animation.Play("Cmn_Std_Out01_00");
        inventoryUI.numLabel.animation.Play("Cmn_Std_Out02_00");
        
        // An open sort and filter window closes together with the menu.
        CloseSortAndFilterWindow();
        isOpenInventoryMenu = false;
    }
    
    public virtual void CloseSortAndFilterWindow() {
        // Close is called only while the window is active.
        if(inventoryUI.filterSortWindow.active)
            inventoryUI.filterSortWindow.Close();
    }
    
    /// <summary>
    /// No-op hooks for subclasses; the base class reacts to neither clicks nor updates.
    /// </summary>
    public virtual void OnClickInventoryItem(int _index) {}
    public virtual void UpdateInventory(){}

    public virtual void SetInformationText(CardInventorySettings.InventoryMode _mode){
        // Modes not listed here leave the label text as it was; both deck edit modes share one
        // string.
        switch(_mode) {
            case CardInventorySettings.InventoryMode.ExpBaseSelect:
                inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 0);
                break;
            case CardInventorySettings.InventoryMode.EvoBaseSelect:
                inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 2);
                break;
            case CardInventorySettings.InventoryMode.MaterialSelect:
                inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 1);
                break;
            case CardInventorySettings.InventoryMode.SellSelect:
                inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 3);
                break;
            case CardInventorySettings.InventoryMode.Inventory:
                inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 4);
                break;
            case CardInventorySettings.InventoryMode.DeckEdit:
            case CardInventorySettings.InventoryMode.DeckOneEdit:
                inventoryUI.infoLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 50, 5);
                break;
        }
    }
}
