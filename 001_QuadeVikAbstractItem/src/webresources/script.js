// The device pages' script: runs a command of the page and follows the items' states by long polling.
function doEvent(url, target) {
    var request = new XMLHttpRequest();
    request.open("GET", url, true);
    request.onload = function () {
        var element = document.getElementById(target);
        if (element) element.innerHTML = request.responseText;
    };
    request.send();
}

function setText(id, text) {
    var element = document.getElementById(id);
    if (element && text !== null) element.textContent = text;
}

// getfullstatus answers at once with every item, then whenever an item changes (or every 30 s).
function follow(output, random) {
    var request = new XMLHttpRequest();
    request.open("GET", "getfullstatus?output=" + output + "&random=" + random, true);
    request.onload = function () {
        var outputs = request.responseXML ? request.responseXML.getElementsByTagName("output") : [];
        for (var i = 0; i < outputs.length; i++) {
            var id = outputs[i].getAttribute("id");
            setText("activestring_" + id, outputs[i].getAttribute("activestring"));
            setText("counter_" + id, outputs[i].getAttribute("countervalue"));
            var icon = document.getElementById("icon_" + id);
            if (icon) icon.innerHTML = outputs[i].getAttribute("icon");
        }
        follow(output, random);
    };
    request.onerror = function () { setTimeout(function () { follow(output, random); }, 5000); };
    request.send();
}
