// Written for the build from its callers (QlmPortal.Export/ExportLi: the file's Base64 bytes, its name, its MIME type).
window.downloadBase64File = function (base64Data, fileName, contentType) {
    var text = atob(base64Data);
    var bytes = new Uint8Array(text.length);
    for (var i = 0; i < text.length; i++) {
        bytes[i] = text.charCodeAt(i);
    }
    var url = URL.createObjectURL(new Blob([bytes], { type: contentType }));
    var link = document.createElement("a");
    link.href = url;
    link.download = fileName;
    document.body.appendChild(link);
    link.click();
    document.body.removeChild(link);
    setTimeout(function () { URL.revokeObjectURL(url); }, 0);
};
