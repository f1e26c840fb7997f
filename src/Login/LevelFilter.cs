/*
 * Filters items by level range. An item below the minimum or above the maximum is denied. An item
 * inside the range is accepted when the filter is enabled and left neutral otherwise.
 */
namespace Login {
    //
    // Login.LevelFilter
    //
    using Dialogs;
    using App2;
    using App.Model;
    using System;
    
    public partial class LevelFilter : FilterBase {
        public LevelFilter() {
            this.enabled = true;
        }
        
        public bool GetEnabled() {
            var value = this.enabled;
            return value;
        }
        
        public void SetEnabled(bool value) {
            this.enabled = value;
        }
        
        public ViewState GetMinLevel() {
            var value = this.minLevel;
            return value;
        }
        
        public void SetMinLevel(ViewState value) {
            this.minLevel = value;
        }
        
        public ViewState GetMaxLevel() {
            var value = this.maxLevel;
            return value;
        }
        
        public void SetMaxLevel(ViewState value) {
            this.maxLevel = value;
        }
        
        /// <summary>
        /// Both bounds are inclusive because the checks use strict comparisons, and an unset bound
        /// skips its check. With neither bound set, every non-null item is in range. A null item
        /// throws ArgumentNullException.
        /// </summary>
        public override FilterResult Decide(Request2 item) {
            if (item == null) {
                throw new ArgumentNullException(ResourceStrings.LoggingEventArgument());
            }
            if (this.minLevel != null && item.GetLevel() < this.minLevel) {
                return FilterResult.Deny;
            }
            if (this.maxLevel != null && item.GetLevel() > this.maxLevel) {
                return FilterResult.Deny;
            }
            if (this.enabled) {
                return FilterResult.Accept;
            }
            return FilterResult.Neutral;
        }
    }
}
