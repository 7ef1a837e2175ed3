// Date picker of the PopupCalendar control: a popup window with the month of the date, whose days call SetDate.
function PopupPicker(htmlPath, ctlId, dateText, width, height) {
  window.open(htmlPath + 'PopupCalendar.aspx?Ctl=' + encodeURIComponent(ctlId) + '&Date=' + encodeURIComponent(dateText),
    'PopupCalendar', 'width=' + width + ',height=' + height + ',resizable=yes');
}

function SetDate(dateText, ctlId) {
  window.opener.document.getElementById(decodeURIComponent(ctlId)).value = dateText;
  window.close();
}
