<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HQ_LineNotify2.aspx.cs" Inherits="HQ_LineNotify2" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <meta charset="utf-8" />
  <title>LINE 通報設定</title>
</head>
<body>
  <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <dxrp:ASPxRoundPanel ID="ASPxRoundPanel1" runat="server">
      <dxtc:ASPxPageControl ID="ASPxPageControl1" runat="server">
        <dxtc:TabPage runat="server" Text="通報服務">
          <dxwgv:ASPxGridView ID="ASPxGridView1" runat="server" DataSourceID="edsLINE_clientdoc" KeyFieldName="Client_ID"
            OnCellEditorInitialize="ASPxGridView1_CellEditorInitialize" OnHtmlDataCellPrepared="ASPxGridView1_HtmlDataCellPrepared"
            OnInitNewRow="ASPxGridView1_InitNewRow" OnRowInserting="ASPxGridView1_RowInserting"
            OnRowValidating="ASPxGridView1_RowValidating" OnRowUpdating="ASPxGridView1_RowUpdating"
            OnHtmlRowCreated="ASPxGridView1_HtmlRowCreated" OnStartRowEditing="ASPxGridView1_StartRowEditing"
            OnDetailRowExpandedChanged="ASPxGridView1_DetailRowExpandedChanged" OnRowDeleting="ASPxGridView1_RowDeleting">
            <ClientSideEvents EndCallback="function(s, e) { if (s.cpUpdatedMessage) { alert(s.cpUpdatedMessage); delete s.cpUpdatedMessage; } }" />
            <Columns>
              <dxwgv:GridViewCommandColumn ShowNewButton="true" ShowEditButton="true" ShowDeleteButton="true" />
              <dxwgv:GridViewDataColumn FieldName="Client_ID" />
              <dxwgv:GridViewDataColumn FieldName="Client_Secret" />
              <dxwgv:GridViewDataColumn FieldName="Client_NAME" Caption="通報名稱" />
              <dxwgv:GridViewDataColumn FieldName="REMARK" />
              <dxwgv:GridViewDataColumn FieldName="CREATE_ID" />
              <dxwgv:GridViewDataColumn FieldName="CREATE_DT" />
            </Columns>
            <Templates>
              <DetailRow>
                <dxtc:ASPxPageControl ID="ASPxPageControl2" runat="server">
                  <dxtc:TabPage runat="server" Text="作業">
                    <dxe:ASPxComboBox ID="ASPxComboBox3" runat="server" DataSourceID="sdsSYS_PROCDAT" ValueField="PROC_NAME"
                      TextField="PROC_TEXT" AppendDataBoundItems="true" OnButtonClick="ASPxComboBox3_ButtonClick">
                      <asp:ListItem Value="" Text="" />
                    </dxe:ASPxComboBox>
                    <dxwgv:ASPxGridView ID="ASPxGridView2" runat="server" DataSourceID="edsLINE_clientdoc_d" KeyFieldName="MsgId"
                      OnHtmlRowCreated="ASPxGridView2_HtmlRowCreated" OnCellEditorInitialize="ASPxGridView2_CellEditorInitialize"
                      OnHtmlDataCellPrepared="ASPxGridView2_HtmlDataCellPrepared" OnRowUpdating="ASPxGridView2_RowUpdating"
                      OnRowUpdated="ASPxGridView2_RowUpdated" OnRowDeleted="ASPxGridView2_RowDeleted"
                      OnStartRowEditing="ASPxGridView2_StartRowEditing">
                      <Columns>
                        <dxwgv:GridViewCommandColumn ShowEditButton="true" ShowDeleteButton="true" />
                        <dxwgv:GridViewDataColumn FieldName="PROC_NAME" Caption="作業" />
                        <dxwgv:GridViewDataColumn FieldName="PROC_TEXT" Caption="作業名稱" />
                        <dxwgv:GridViewDataColumn FieldName="PROC_GROUP" Caption="LINE 群組">
                          <EditItemTemplate>
                            <dxe:ASPxCheckBoxList ID="ASPxCheckBoxList1" runat="server" DataSourceID="sdsLineNotify"
                              ValueField="MsgId" TextField="GROUP_NAME" />
                          </EditItemTemplate>
                        </dxwgv:GridViewDataColumn>
                        <dxwgv:GridViewDataColumn FieldName="CREATE_ID" />
                        <dxwgv:GridViewDataColumn FieldName="CREATE_DT" />
                      </Columns>
                    </dxwgv:ASPxGridView>
                  </dxtc:TabPage>
                  <dxtc:TabPage runat="server" Text="LINE 群組">
                    <dxwgv:ASPxGridView ID="ASPxGridView3" runat="server" DataSourceID="sdsLineNotify" KeyFieldName="MsgId"
                      OnHtmlRowCreated="ASPxGridView3_HtmlRowCreated">
                      <Columns>
                        <dxwgv:GridViewDataColumn FieldName="GROUP_NAME" Caption="群組名稱" />
                        <dxwgv:GridViewDataColumn FieldName="CREATE_DT" />
                      </Columns>
                    </dxwgv:ASPxGridView>
                  </dxtc:TabPage>
                </dxtc:ASPxPageControl>
              </DetailRow>
            </Templates>
          </dxwgv:ASPxGridView>
        </dxtc:TabPage>
      </dxtc:ASPxPageControl>
    </dxrp:ASPxRoundPanel>
    <asp:EntityDataSource ID="edsLINE_clientdoc" runat="server" ConnectionString="name=NEWPMSEntities" EntitySetName="LINE_clientdoc"
      EnableInsert="true" EnableUpdate="true" EnableDelete="true" />
    <asp:EntityDataSource ID="edsLINE_clientdoc_d" runat="server" ConnectionString="name=NEWPMSEntities" EntitySetName="LINE_clientdoc_d"
      EnableUpdate="true" EnableDelete="true" />
    <asp:SqlDataSource ID="sdsLineNotify" runat="server" ConnectionString="<%$ ConnectionStrings:NEWPMSEntities %>" ProviderName="MySqlConnector"
      SelectCommand="SELECT MsgId, GROUP_NAME, CREATE_DT FROM LINE_notify WHERE Client_ID = @Client_ID ORDER BY CREATE_DT">
      <SelectParameters>
        <asp:Parameter Name="Client_ID" />
      </SelectParameters>
    </asp:SqlDataSource>
    <asp:SqlDataSource ID="sdsSYS_PROCDAT" runat="server" ConnectionString="<%$ ConnectionStrings:NEWPMSEntities %>" ProviderName="MySqlConnector"
      SelectCommand="SELECT PROC_NAME, PROC_TEXT FROM SYS_PROCDAT ORDER BY PROC_NAME" />
  </form>
</body>
</html>
