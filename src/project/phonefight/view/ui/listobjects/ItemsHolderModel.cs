/*
 * A list of item DTOs carrying two extra fields: a family flag and an equipment index.
 */
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.item.dto;

namespace com.nordevo.project.phonefight.view.ui.listobjects
{
    public class ItemsHolderModel : List<ItemDto>
    {
        public bool IsFamily = false;
        public int ItemToChangeEquipmentIndex = 0;
    }
}
