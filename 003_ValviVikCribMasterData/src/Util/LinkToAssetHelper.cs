using Csla.WORMapper;
using Csla.Validation;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Common logic for determining, managing and coordinating the linking behavior based on <see cref="ILinkToAsset"/>
    /// </summary>
    internal class LinkToAssetHelper
    {
        /// <summary>
        /// Determines if it's okay to continue based on asset ID link state.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool CheckLinkedAsset(ILinkToAsset target, RuleArgs e)
        {
            bool retVal = true;
            // With maintenance enabled, a linked asset must exist or be creatable. With it
            // disabled, an existing link is only flagged here and removed later, at save time by
            // UnlinkAsset.
            if(target.EnablePreventiveMaintenance)
            {
                target.UnlinkPending = false;
                // Create a new <ITEM_ASSETS> or <USER1_ASSETS>-<USER6_ASSETS> instance if necessary
                if(target.AssetObject == null) target.CreateLinkedAsset();

                // A creation failure fails the rule and leaves the description for the user.
                if(target.AssetObject == null)
                {
                    e.Description = string.Format("Unable to create linked asset for ID '{0}'. Conflicting asset of another type probably exists.", target.AssetID);
                    retVal = false;
                }
            }
            else
            {
                if(target.AssetObject != null) target.UnlinkPending = true;
            }

            return retVal;
        }

        /// <summary>
        /// If appropriate, perform the unlink of an asset object
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="target"></param>
        public static void UnlinkAsset(TransactionContext transaction, ILinkToAsset target)
        {
            if(target.UnlinkPending)
            {
                // Update the ASSET entry before removing it 
                // so the <ITEM_ASSETS> object still has a reference to the ASSET.ASSETID value
                if(target.AssetObject != null)
                {
                    // A new asset was never persisted, so it is just dropped. A persisted one is
                    // first retyped as an Item asset and saved within the caller's transaction.
                    if(!target.AssetObject.IsNew)
                    {
                        target.AssetObject.AssetTypeNo = (short)AssetTypes.Item;
                        target.AssetObject.Update(transaction);
                    }
                    target.AssetObject = null;
                }
                // The flag is cleared even when there was no asset object, so the unlink runs
                // once.
                target.UnlinkPending = false;
            }
        }
    }
}
