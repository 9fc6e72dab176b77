/*
 * Builds an equipment table from the "item" data lines, each "name,number,price,power". Each
 * Equipment is stored at its number in a 255-slot array, and getItem returns that slot, or null if
 * it was never listed.
 */
using System;
namespace RetroAction.Core.core
{
    using RetroAction.util;
    class EquipmentManager {
        private Equipment[] items = new Equipment[255];

        public EquipmentManager() {
            string[] data = Setting.getDataStrings("item");
            foreach (string s in data) {
                string[] strs = s.Split(',');
                string name = strs[0].Trim();
                int n = int.Parse(strs[1]);
                int price = int.Parse(strs[2]);
                int pw = int.Parse(strs[3]);
                items[n] = new Equipment(name, n, price, pw);
            }
        }
        public Equipment getItem(int num) {
            return items[num];
        }
    }
}
