/*
 * Builds the cells of an editable table of ordered policy actions, with each instance tied to one
 * row index. rowIndex sets the number shown and the ids of the label input and both comboboxes.
 * ConvertToCell turns the row's PolicyActionOrder, which is null for an empty row, into an order
 * number, a label input, a condition combobox, an action combobox listing every entry of
 * actionItems, and a detail button. CreateActionCombBoxCell increments index and may overwrite
 * condition. As a result, the ids that later columns produce depend on the order in which columns
 * are converted.
 */
using System;
using WebConsole.Serialize;
using ZenvoNor.DataAccess;
using ZenvoNor;
using ZenvoNor.Model;

internal class EventHandlerListTableModel : TALTANORTableModel
{

    private PolicyActionOrder[] actionItems;
    private int index = 0;
    /// <summary>
    /// Holds the last condition taken from a row action, and keeps its previous value when a call
    /// has no action to read.
    /// </summary>
    private string condition = "";

    public EventHandlerListTableModel(PolicyActionOrder[] actionItems, int columnCount,int rowIndex)
        : base(columnCount)
    {
        this.actionItems = actionItems;
        this.index = rowIndex;
    }

    public override TALTANORTableCell ConvertToCell(Object obj, int column)
    {
        TALTANORTableCell cell = new TALTANORTableCell();
        ZenvoNor.DataAccess.PolicyActionOrder action = obj as PolicyActionOrder;
        
        switch (column)
        {
            case 0:  //order
                 // Shows a one-based position, e.g. rowIndex 2 displays 3.
                 int i = index + 1; 
                cell = TALTANORTableCell.CreateNumberCell(i.ToString());
                break;
             
            case 1:   //lebel
                {
                    cell.type = "input";
                    if (action != null && action.PolicyAction.ConditionLabel != null && !string.IsNullOrEmpty(action.PolicyAction.ConditionLabel.Trim()))
                    {
                        // The stored label is read as a zero-based number and shown one higher,
                        // e.g. "0" shows "1". A non-numeric label makes int.Parse throw.
                        cell.text = ((int.Parse(action.PolicyAction.ConditionLabel) + 1)).ToString();
                    }
                    cell.id = "input_label_Id" + (index + 1);
                    cell.id = "input_label_Name" + (index + 1);
                }
                break;
            case 2:
               cell =  CreateConditionComBoxCell(action);
               
                break;
             
            case 3:
                cell =  CreateActionCombBoxCell(action);           
                break;

            case 4:
                cell.type = "image";
                // With rowIndex r, once column 3 has raised index to r+1, this passes r to the
                // client. Converted before column 3, it would pass r-1.
                cell.onclick = "javascript:onActionDetailClick('" + (index-1) + "')";
                cell.src = Resources.Images.Img_Property;
                cell.alt = Resources.Messages.Text_Property;
                break;
            
        }
        return cell;
    }
    private TALTANORTableCell CreateActionCombBoxCell(PolicyActionOrder action)
    {
         TALTANORTableCell cell = new TALTANORTableCell();
         TALTANORMenu actionComboBox = new TALTANORMenu();
         // The id uses index before the increment, e.g. rowIndex 2 gives "actioncombobox2" and
         // leaves index at 3 for later calls.
         actionComboBox.id = "actioncombobox" + index++ ;
         TALTANORMenuItem initItem = new TALTANORMenuItem();
         initItem.name = "";
         initItem.action = "javascript:onActionCombBoxChange('" + actionComboBox.id + "','" + "" + "')";
         initItem.id = "actionitemblank"  ;
         initItem.condition = "";
         // The blank first entry is selected only for an empty row.
         if (action == null)
         {
             initItem.selected = true;
         }
         else
         {
             initItem.selected = false;
         }
         actionComboBox.Add(initItem);

         if (action != null && action.PolicyAction != null)
         {
             condition = GetCondition(action.PolicyAction);
         }

         for (int i = 0; i < actionItems.Length; i++)
         {
             TALTANORMenuItem item = new TALTANORMenuItem();
             item.name = actionItems[i].PolicyAction.Description;
             item.action = "javascript:onActionCombBoxChange('" + actionComboBox.id +"','"+actionItems[i].PolicyAction.Identifier.ToString("N")+"')";
             item.id = "actionitem" + i;
             // For a row whose action is not the none id, every entry carries the row's own
             // condition. Otherwise each entry carries the condition derived from its own action.
             if (action != null && action.PolicyAction != null)
             {
                 if (action.PolicyAction.Action != Resources.Messages.Text_NoneId)
                 {
                     item.condition = condition;
                 }
                 else
                 {
                     item.condition = GetCondition(actionItems[i].PolicyAction);
                 }
                 // Entries match by Description. The selected entry's script passes the row
                 // action's id in "N" format (32 hex digits, no hyphens) instead of the listed
                 // item's id.
                 item.selected = actionItems[i].PolicyAction.Description.Equals(action.PolicyAction.Description);
                 if (item.selected)
                 {
                     Guid tmpId = action.PolicyAction.Identifier;
                     string id = tmpId.ToString("N");
                     item.action = "javascript:onActionCombBoxChange('" + actionComboBox.id + "','" + id + "')";
                 }
             }
             else
             {
                 item.condition = GetCondition(actionItems[i].PolicyAction);
             }
             
             actionComboBox.Add(item);
         }
         cell.menu = actionComboBox;
         cell.type = "combobox";
         return cell;
    }
     private TALTANORTableCell CreateConditionComBoxCell(PolicyActionOrder action)
    {
         TALTANORTableCell cell = new TALTANORTableCell();
         // An empty row defaults to the normal-end condition. An action that has the none id and
         // no stored condition yields an empty string, which selects none of the three entries.
         string tmpCondition = PolicyActionCondition.SERIAL_PRE_REGISTRATION_ENDS_NORMALLY.ToString();
         if (action != null)
         {
             tmpCondition = GetCondition(action.PolicyAction);
         }
         TALTANORMenu conditionComboBox = new TALTANORMenu();
         conditionComboBox.id = "conditioncombobox" + (index + 1);
         TALTANORMenuItem successItem = new TALTANORMenuItem();
         successItem.name = Resources.Messages.Text_Condition_Success;
         successItem.condition = PolicyActionCondition.SERIAL_PRE_REGISTRATION_ENDS_NORMALLY.ToString();
         // Ids are built by string concatenation, so with rowIndex 2 the entries are
         // "conditioncombobox31", "conditioncombobox33" and "conditioncombobox32", added in the
         // order success, finished, failed.
         successItem.id = conditionComboBox.id + 1;
         successItem.action = "javascript:onValueChange(true);";
         successItem.selected = successItem.condition.Equals(tmpCondition);

         TALTANORMenuItem finishedItem = new TALTANORMenuItem();
         finishedItem.name = Resources.Messages.Text_Condition_Completed;
         finishedItem.condition = PolicyActionCondition.PRE_REGISTRATION_ENDS.ToString();
         finishedItem.id = conditionComboBox.id + 3;

         finishedItem.action = "javascript:onValueChange(true);";
         finishedItem.selected = finishedItem.condition.Equals(tmpCondition);

         TALTANORMenuItem failedItem = new TALTANORMenuItem();
         failedItem.name = Resources.Messages.Text_Condition_Failed;
         failedItem.condition = PolicyActionCondition.SERIAL_PRE_REGISTRATION_ENDS_ABNORMALLY.ToString();
         failedItem.id = conditionComboBox.id + 2;
         failedItem.action = "javascript:onValueChange(true);";
         failedItem.selected = failedItem.condition.Equals(tmpCondition);

         conditionComboBox.Add(successItem);
         conditionComboBox.Add(finishedItem);
         conditionComboBox.Add(failedItem);
         cell.menu = conditionComboBox;
         cell.type = "combobox";
         return cell;
    }

     /// <summary>
     /// A stored condition wins. Without one, a real action defaults to the normal-end condition
     /// and the none action gets an empty string.
     /// </summary>
     private string GetCondition(ZenvoNor.Model.PolicyAction policyAction)
     {
         string tmpCondition = "";
         if (!string.IsNullOrEmpty(policyAction.Condition))
         {
             tmpCondition = policyAction.Condition;
         }
         else
         {
             if (policyAction.Action != Resources.Messages.Text_NoneId)
             {
                 tmpCondition = PolicyActionCondition.SERIAL_PRE_REGISTRATION_ENDS_NORMALLY.ToString();
             }
         }
         return tmpCondition;
     }
  }
